using Xunit;

// The engine stand-in is one global frame loop, so tests that drive it must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
