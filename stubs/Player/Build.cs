// The start (stand-in for the Unity player): small helpers that build the scene's objects. Art is a
// blank placeholder: sprites carry no image, labels only their text.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class B
{
	/// <summary>The layer of the GUI; every GUIController's GUILayerMask is this layer's bit.</summary>
	public const int GUI = 8;
	public static LayerMask GUIMask { get { return 1 << GUI; } }

	public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.layer = parent.gameObject.layer;
			go.transform.parent = parent;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Go<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component
	{
		return Go(name, parent, x, y, z).AddComponent<T>();
	}

	/// <summary>A tappable object: a box collider of w x h, tagged as a button.</summary>
	public static GameObject Button(string name, Transform parent, float x, float y, float w = 80, float h = 50, float z = -1)
	{
		GameObject go = Go(name, parent, x, y, z);
		go.tag = "Button";
		go.AddComponent<exSprite>();
		Box(go, w, h);
		return go;
	}

	public static BoxCollider Box(GameObject go, float w, float h)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(w, h, 1);
		return box;
	}

	/// <summary>A panel of the GUI: it reads the taps of the GUI layer.</summary>
	public static T Panel<T>(string name, Transform parent, float x, float y, float z) where T : GUIController
	{
		T panel = Go<T>(name, parent, x, y, z);
		panel.GUILayerMask = GUIMask;
		return panel;
	}

	/// <summary>A dimming "Background": a blank sprite over the whole screen that keeps taps from what lies behind.</summary>
	public static exSprite Dim(Transform parent)
	{
		exSprite dim = Sprite("Background", parent, 0, 0);
		Box(dim.gameObject, 480, 800);
		return dim;
	}

	/// <summary>A help panel's parts: four pages side by side on its Foreground, the page number, Back, Next and Close.</summary>
	public static void HelpPages(GUIPanel panel, int pageWidth, out GameObject pages, out exSpriteFont number, out exSprite back, out exSprite next)
	{
		panel.Background = Dim(panel.transform);
		panel.Foreground = Go("Foreground", panel.transform, 0, 0, -1);
		Transform fore = panel.Foreground.transform;
		pages = Go("Pages", fore);
		for (int i = 0; i < 4; i++) Sprite("Page" + (i + 1), pages.transform, i * pageWidth, 0);
		number = Label("PageNumber", fore, 0, -250, "1/4");
		back = Button("Back", fore, -150, -250).GetComponent<exSprite>();
		next = Button("Next", fore, 150, -250).GetComponent<exSprite>();
		Button("Close", fore, 190, 300);
		Layer(panel.gameObject, GUI);
	}

	public static exSpriteFont Label(string name, Transform parent, float x, float y, string text = "")
	{
		exSpriteFont font = Go<exSpriteFont>(name, parent, x, y, -1);
		font.text = text;
		return font;
	}

	/// <summary>A sprite whose exSpriteAnimation's default clip has the given number of frames.</summary>
	public static exSprite Sprite(string name, Transform parent, float x = 0, float y = 0, int frames = 0)
	{
		exSprite sprite = Go<exSprite>(name, parent, x, y, -1);
		if (frames > 0) sprite.gameObject.AddComponent<exSpriteAnimation>().defaultAnimation = Clip(frames);
		return sprite;
	}

	public static exSpriteAnimClip Clip(int frames, float length = 1)
	{
		exSpriteAnimClip clip = ScriptableObject.CreateInstance<exSpriteAnimClip>();
		exAtlas atlas = ScriptableObject.CreateInstance<exAtlas>();
		for (int i = 0; i < frames; i++)
		{
			exSpriteAnimClip.FrameInfo info = new exSpriteAnimClip.FrameInfo();
			info.atlas = atlas;
			info.index = i;
			clip.frameInfos.Add(info);
		}
		clip.length = length;
		return clip;
	}

	/// <summary>A legacy animation clip of that length; events are (time, function) pairs.</summary>
	public static AnimationClip Anim(Animation animation, string name, float length, params object[] events)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		for (int i = 0; i + 1 < events.Length; i += 2)
		{
			AnimationEvent e = new AnimationEvent();
			e.time = Convert.ToSingle(events[i]);
			e.functionName = (string)events[i + 1];
			clip.AddEvent(e);
		}
		animation.AddClip(clip, name);
		return clip;
	}

	public static void Layer(GameObject root, int layer)
	{
		root.layer = layer;
		foreach (Transform child in root.transform) Layer(child.gameObject, layer);
	}

	/// <summary>The rows of a data file beside the main code (src/Data), split at tabs, comments left out.</summary>
	public static List<string[]> Rows(string file)
	{
		var rows = new List<string[]>();
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", file)))
			if (line.Trim().Length > 0 && !line.StartsWith("#"))
				rows.Add(line.Split('\t'));
		return rows;
	}

	public static AudioClip Sound(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}
}
