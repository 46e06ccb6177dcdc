// Stand-in for UnityEngine.ParticleSystem (the engine is not available here): its emission and
// main modules hold what the code sets; nothing is drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		internal bool emissionEnabled = true;
		internal Color startColor = Color.white;

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem _system;

			internal EmissionModule(ParticleSystem system)
			{
				_system = system;
			}

			public bool enabled
			{
				get { return _system.emissionEnabled; }
				set { _system.emissionEnabled = value; }
			}
		}

		public struct MainModule
		{
			private readonly ParticleSystem _system;

			internal MainModule(ParticleSystem system)
			{
				_system = system;
			}

			public Color startColor
			{
				get { return _system.startColor; }
				set { _system.startColor = value; }
			}
		}
	}
}
