// Stand-in for the Unity engine: placeholder sound clips and a source that prints each sound it plays.
using System;
using System.Globalization;

namespace UnityEngine {
	
	public class AudioClip {
		
		public string name;
	}
	
	public class AudioSource : Behaviour {
		
		public AudioClip clip;
		
		public void PlayOneShot (AudioClip clip, float volumeScale) =>
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sound={0} volume={1:0.##}", clip.name, volumeScale));
	}
}
