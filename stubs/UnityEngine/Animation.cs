// Stand-in for the Unity engine: named animation states with weights, layers, speeds and times, and
// placeholder clips that animate nothing but last one second.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	
	public enum WrapMode {
		Default = 0, Once = 1, Loop = 2, ClampForever = 8
	}
	
	public class AnimationClip {
		
		public float length = 1f;
	}
	
	public class AnimationState {
		
		public string name;
		public WrapMode wrapMode;
		public int layer;
		public float weight;
		public float speed = 1f;
		public float time;
		public float length;
		public bool enabled;
		internal float targetWeight;
		internal float fadeSpeed;
		
		public float normalizedTime {
			get => time / length;
			set => time = value * length;
		}
	}
	
	public class Animation : Behaviour, IEnumerable {
		
		private readonly List<AnimationState> states = new List<AnimationState>();
		private readonly HashSet<int> syncedLayers = new HashSet<int>();
		private Dictionary<Transform, Quaternion> pose;
		
		public AnimationState this[string name] => states.Find(s => s.name == name);
		
		public IEnumerator GetEnumerator () => states.GetEnumerator();
		
		public void AddClip (AnimationClip clip, string newName) => states.Add(new AnimationState { name = newName, length = clip.length });
		
		public void SyncLayer (int layer) => syncedLayers.Add(layer);
		
		// Starts at full weight and stops the other states of its layer.
		public void Play (string animation) {
			AnimationState state = this[animation];
			foreach (AnimationState other in states.Where(s => s.layer == state.layer)) {
				Stop(other);
			}
			Fade(state, 1f, 0f);
			state.weight = 1f;
		}
		
		// Fades in over fadeLength while the other states of its layer fade out.
		public void CrossFade (string animation, float fadeLength = 0.3f) {
			AnimationState state = this[animation];
			foreach (AnimationState other in states.Where(s => s.layer == state.layer && s.enabled)) {
				Fade(other, 0f, fadeLength);
			}
			Fade(state, 1f, fadeLength);
		}
		
		// Fades toward targetWeight, leaving the other states as they are.
		public void Blend (string animation, float targetWeight = 1f, float fadeLength = 0.3f) => Fade(this[animation], targetWeight, fadeLength);
		
		private static void Fade (AnimationState state, float targetWeight, float fadeLength) {
			state.enabled = true;
			state.targetWeight = targetWeight;
			state.fadeSpeed = 1f / fadeLength;
		}
		
		private static void Stop (AnimationState state) {
			state.enabled = false;
			state.weight = state.targetWeight = state.time = 0f;
		}
		
		// One frame: weights move toward their targets, times advance and wrap, the states of a synced
		// layer follow its heaviest, and while any state plays the bones go back to their pose.
		internal void Sample () {
			foreach (AnimationState state in states.Where(s => s.enabled)) {
				state.weight = Mathf.MoveTowards(state.weight, state.targetWeight, state.fadeSpeed * Time.deltaTime);
				state.time += state.speed * Time.deltaTime;
				if (state.wrapMode == WrapMode.Loop) {
					state.time %= state.length;
				} else if (state.time >= state.length) {
					state.time = state.length;
					if (state.wrapMode != WrapMode.ClampForever) {
						Stop(state);
					}
				}
				if (state.weight == 0 && state.targetWeight == 0) {
					Stop(state);
				}
			}
			foreach (int layer in syncedLayers) {
				List<AnimationState> playing = states.Where(s => s.enabled && s.layer == layer).OrderByDescending(s => s.weight).ToList();
				playing.ForEach(s => s.normalizedTime = playing[0].normalizedTime);
			}
			pose ??= Bones(transform).ToDictionary(bone => bone, bone => bone.localRotation);
			if (states.Any(s => s.enabled && s.weight > 0)) {
				foreach (KeyValuePair<Transform, Quaternion> bone in pose) {
					bone.Key.localRotation = bone.Value;
				}
			}
		}
		
		private static IEnumerable<Transform> Bones (Transform root) => root.children.SelectMany(child => Bones(child).Prepend(child));
	}
}
