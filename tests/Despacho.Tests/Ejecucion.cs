using Xunit;

// The forms share static state, files and the settings file: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
