// The game runs on one static engine loop, and the game keeps static state: no two tests run at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
