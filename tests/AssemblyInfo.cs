// Devices listen on 127.0.0.1:161 and the log takes over Console.Out: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
