using Xunit;

// The conversion passes keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
