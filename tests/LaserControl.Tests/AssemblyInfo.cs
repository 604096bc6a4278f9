using Xunit;

// The program's mediator and status are process-wide singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
