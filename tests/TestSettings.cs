// The stand-ins and the bit channel bind fixed loopback ports: run the tests one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
