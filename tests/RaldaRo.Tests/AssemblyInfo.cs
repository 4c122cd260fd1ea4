// WinForms under Mono wants one thread.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
