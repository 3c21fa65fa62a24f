// The game keeps its state in statics (SystemControl, Config, the engine and the data store): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
