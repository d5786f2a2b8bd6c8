// Stand-in for Unity's UnityEngine.ParticleSystem: emits nothing; keeps its settings and whether it plays.
using System.Collections.Generic;

namespace UnityEngine
{
	// The modules, as in Unity, are views that write through to their system.
	public class ParticleSystem : Component
	{
		private List<Burst> _bursts = new List<Burst>();
		/// <summary>
		/// These start at zero, and the colour at a zero Color (clear). A system added in Unity
		/// starts at a rate of 10, a size of 1, a speed of 5 and white.
		/// </summary>
		private MinMaxCurve _rateOverTime;
		private bool _collisionEnabled;
		private bool _colorOverLifetimeEnabled;
		private MinMaxGradient _colorOverLifetime;
		private MinMaxGradient _startColor;
		private MinMaxCurve _startSize;
		private MinMaxCurve _startSpeed;
		private Vector3 _shapeScale = Vector3.one;

		public bool isPlaying { get; private set; }

		public Color startColor
		{
			get { return _startColor.color; }
			set { _startColor = value; }
		}

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public CollisionModule collision
		{
			get { return new CollisionModule(this); }
		}

		public ColorOverLifetimeModule colorOverLifetime
		{
			get { return new ColorOverLifetimeModule(this); }
		}

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public ShapeModule shape
		{
			get { return new ShapeModule(this); }
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			SetPlaying(true, withChildren);
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			SetPlaying(false, withChildren);
		}

		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			// stopBehavior is ignored. Unity's StopEmittingAndClear also removes live particles,
			// but this system never has any, so both behaviours end the same way.
			SetPlaying(false, withChildren);
		}

		// No particle ever collides.
		public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
		{
			collisionEvents.Clear();
			return 0;
		}

		private void SetPlaying(bool playing, bool withChildren)
		{
			if (!withChildren)
			{
				isPlaying = playing;
				return;
			}
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
			{
				system.isPlaying = playing;
			}
		}

		public struct Burst
		{
			public short minCount { get; set; }

			public short maxCount { get; set; }
		}

		public struct MinMaxCurve
		{
			/// <summary>
			/// Unity's MinMaxCurve has a public constant property. Here it is internal, so game
			/// code can set a constant but cannot read it back.
			/// </summary>
			internal float constant;

			public static implicit operator MinMaxCurve(float constant)
			{
				MinMaxCurve curve = default(MinMaxCurve);
				curve.constant = constant;
				return curve;
			}
		}

		public struct MinMaxGradient
		{
			/// <summary>
			/// Unity's MinMaxGradient exposes color and gradient publicly. Here both are internal.
			/// </summary>
			internal Color color;
			internal Gradient gradient;

			public static implicit operator MinMaxGradient(Color color)
			{
				MinMaxGradient value = default(MinMaxGradient);
				value.color = color;
				return value;
			}

			public static implicit operator MinMaxGradient(Gradient gradient)
			{
				MinMaxGradient value = default(MinMaxGradient);
				value.gradient = gradient;
				return value;
			}
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem _system;

			internal EmissionModule(ParticleSystem system)
			{
				_system = system;
			}

			public MinMaxCurve rateOverTime
			{
				get { return _system._rateOverTime; }
				set { _system._rateOverTime = value; }
			}

			public Burst GetBurst(int index)
			{
				return _system._bursts[index];
			}

			public void SetBurst(int index, Burst burst)
			{
				while (_system._bursts.Count <= index)
				{
					_system._bursts.Add(default(Burst));
				}
				_system._bursts[index] = burst;
			}
		}

		public struct CollisionModule
		{
			private readonly ParticleSystem _system;

			internal CollisionModule(ParticleSystem system)
			{
				_system = system;
			}

			public bool enabled
			{
				get { return _system._collisionEnabled; }
				set { _system._collisionEnabled = value; }
			}
		}

		public struct ColorOverLifetimeModule
		{
			private readonly ParticleSystem _system;

			internal ColorOverLifetimeModule(ParticleSystem system)
			{
				_system = system;
			}

			public bool enabled
			{
				get { return _system._colorOverLifetimeEnabled; }
				set { _system._colorOverLifetimeEnabled = value; }
			}

			public MinMaxGradient color
			{
				get { return _system._colorOverLifetime; }
				set { _system._colorOverLifetime = value; }
			}
		}

		public struct MainModule
		{
			private readonly ParticleSystem _system;

			internal MainModule(ParticleSystem system)
			{
				_system = system;
			}

			public MinMaxGradient startColor
			{
				get { return _system._startColor; }
				set { _system._startColor = value; }
			}

			public MinMaxCurve startSize
			{
				get { return _system._startSize; }
				set { _system._startSize = value; }
			}

			public MinMaxCurve startSpeed
			{
				get { return _system._startSpeed; }
				set { _system._startSpeed = value; }
			}
		}

		public struct ShapeModule
		{
			private readonly ParticleSystem _system;

			internal ShapeModule(ParticleSystem system)
			{
				_system = system;
			}

			public Vector3 scale
			{
				get { return _system._shapeScale; }
				set { _system._shapeScale = value; }
			}
		}
	}
}
