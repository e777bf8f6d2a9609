/*
 * Draws a full-height vertical bar of 64-pixel icon buttons, each sending its function name as a
 * message to its script object, with a stretched slider texture to their right. Start makes the
 * bar as tall as aspect.y and begins currentPosition one bar-width left of position.
 */
using UnityEngine;
using System;

public class MenuBarScript : MenuWindowScript
{
    [Serializable]
    public class MenuElement
    {
        public Texture icon;
        public bool locked;
        public GameObject script;
        public string function;
        public string[] parameters;
    }
    public Texture sliderIcon;
    public MenuElement[] menuElements;

    protected override void Start()
    {
        base.Start();

        this.size.y = this.aspect.y;
        this.currentSize = this.size;
        this.currentPosition = new Vector2(this.position.x - this.size.x, this.position.y);
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void WindowFunction(int windowID)
    {
        int o;
        for (int i = o = 0; i < this.menuElements.Length; i++)
			if (!this.menuElements[i].locked)
			{
				if (GUI.Button(new Rect(0, o * 64, 64, 64), this.menuElements[i].icon) && this.menuElements[i].script != null )
				{
					this.menuElements[i].script.SendMessage(this.menuElements[i].function);
					this.Audio.Play ();
				}
				// o advances only for unlocked entries, so the icons stack without gaps.
				o++;
			}

        GUI.DrawTexture(new Rect(64, 0, 16, this.currentSize.y), this.sliderIcon, ScaleMode.StretchToFill);
    }
}
