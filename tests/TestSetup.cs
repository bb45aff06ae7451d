using Xunit;

// History, Builder, Progress and the plug-in container keep their state in statics: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
