// Stand-in for the SmoothMoves bone-animation plug-in: BoneAnimation plays a clip by name for its length (one
// second unless the scene gives another; a looping clip until stopped) and raises the clip's user trigger
// halfway; bones are not drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public delegate void UserTriggerDelegate(UserTriggerEvent triggerEvent);

	public class UserTriggerEvent
	{
		public string animationName;
	}

	/// <summary>One search/replace pair of bone textures (no texture is kept).</summary>
	[Serializable]
	public class TextureSearchReplace { }

	public class TextureFunctionMonoBehaviour : MonoBehaviour
	{
		public List<TextureSearchReplace> textureSearchReplaceList = new List<TextureSearchReplace>();
		public int textureSearchReplaceCount { get { return textureSearchReplaceList.Count; } }
	}

	public class BoneAnimation : MonoBehaviour
	{
		/// <summary>A clip length the scene sets, and whether it loops; clips not listed last one second.</summary>
		[Serializable]
		public class ClipLength
		{
			public string name;
			public float length = 1f;
			public bool loop;
		}

		public List<ClipLength> clipLengths = new List<ClipLength>();

		string current;
		float elapsed, length;
		bool triggered, loop;
		UserTriggerDelegate triggers;

		public bool isPlaying { get { return current != null; } }

		public bool IsPlaying(string name) { return current != null && current == name; }

		public void Play(string name)
		{
			ClipLength c = clipLengths.Find(x => x.name == name);
			current = name;
			length = c != null ? c.length : 1f;
			loop = c != null && c.loop;
			elapsed = 0;
			triggered = false;
		}

		public void Stop() { current = null; }

		public void RegisterUserTriggerDelegate(UserTriggerDelegate d) { triggers += d; }

		public void SetBoneColor(string boneName, Color color, float blendWeight) { }

		public void HideBone(string boneName, bool hide) { }

		public void ReplaceBoneTexture(string boneName, TextureSearchReplace searchReplace) { }

		void Update()
		{
			if (current == null) return;
			string name = current;
			elapsed += Time.deltaTime;
			if (!triggered && elapsed >= length / 2)
			{
				triggered = true;
				if (triggers != null) triggers(new UserTriggerEvent { animationName = name });
			}
			if (current != name || elapsed < length) return;
			if (loop) { elapsed -= length; triggered = false; }
			else current = null;
		}
	}
}
