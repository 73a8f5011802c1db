// Stand-in for the Unity engine: lets the DOTween stand-in use the engine's internal helpers.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DOTween")]
