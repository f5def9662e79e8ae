// Stand-in for ex2D's sprite animation: clips (frames, length, events) and the player that sends a clip's events
// as messages to its object at their times. No frame is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimClip : ScriptableObject
{
	[Serializable]
	public class FrameInfo
	{
		public exAtlas atlas;
		public int index;
	}

	[Serializable]
	public class EventInfo
	{
		public float time;
		public string methodName;
	}

	public List<FrameInfo> frameInfos = new List<FrameInfo>();
	public float length = 1f;
	public List<EventInfo> events = new List<EventInfo>();
}

public class exSpriteAnimation : MonoBehaviour
{
	public exSpriteAnimClip defaultAnimation;
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();

	exSpriteAnimClip playing;
	List<exSpriteAnimClip.EventInfo> events;   // the playing clip's events by time
	float elapsed;
	int nextEvent, plays;

	/// <summary>Plays the clip of that name from its start; an unknown name does nothing.</summary>
	public void Play(string name)
	{
		exSpriteAnimClip clip = defaultAnimation != null && defaultAnimation.name == name ? defaultAnimation : animations.Find(c => c != null && c.name == name);
		if (clip != null) Begin(clip);
	}

	public void PlayDefault()
	{
		if (defaultAnimation != null) Begin(defaultAnimation);
	}

	public void Stop() { playing = null; }

	void Begin(exSpriteAnimClip clip)
	{
		playing = clip;
		plays++;
		elapsed = 0;
		nextEvent = 0;
		events = new List<exSpriteAnimClip.EventInfo>(clip.events);
		events.Sort((a, b) => a.time.CompareTo(b.time));
	}

	void Update()
	{
		if (playing == null) return;
		elapsed += Time.deltaTime;
		exSpriteAnimClip clip = playing;
		int play = plays;
		while (plays == play && playing != null && nextEvent < events.Count && events[nextEvent].time <= elapsed)
			gameObject.SendMessage(events[nextEvent++].methodName);
		if (plays == play && playing != null && elapsed >= clip.length) playing = null;
	}
}
