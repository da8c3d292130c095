using Xunit;

// The game's singletons and the Unity stand-in are static: tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]
