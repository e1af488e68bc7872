using Xunit;

// The engine stand-in is one process-wide engine, as Unity is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
