// The game keeps its state in statics (GSocket, the singletons): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
