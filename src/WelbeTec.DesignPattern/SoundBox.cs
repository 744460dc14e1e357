using UnityEngine;

namespace WelbeTec.DesignPattern
{
	/// <summary>
	/// One playing sound effect on its own object: an AudioSource with the index of the clip it plays.
	/// </summary>
	public class SoundBox : MonoBehaviour
	{
		public int Index;

		private AudioSource mSound;

		/// <summary>
		/// Made on first use, so it is there right after AddComponent.
		/// </summary>
		public AudioSource Sound
		{
			get
			{
				if (mSound == null)
				{
					mSound = gameObject.GetComponent<AudioSource>();
					if (mSound == null)
						mSound = gameObject.AddComponent<AudioSource>();
				}
				return mSound;
			}
		}

		public bool IsPlaying
		{
			get { return Sound.isPlaying; }
		}

		public void Loop(bool isLoop)
		{
			Sound.loop = isLoop;
		}

		/// <summary>
		/// Plays from the start at the given speed (1 is normal).
		/// </summary>
		public void Play(float speed)
		{
			Sound.pitch = speed;
			Sound.Play();
		}

		/// <summary>
		/// Stops and lets go of the clip before the object is destroyed.
		/// </summary>
		public void Clear()
		{
			Sound.Stop();
			Sound.clip = null;
		}
	}
}
