// The engine stand-in keeps its world in statics: test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
