namespace Core.App.Workers;

using System;
using System.Threading;
using Serilog;

public abstract class BaseWorker : IDisposable
{
    private readonly string _name;
    private readonly TimeSpan _interval;
    private readonly object _running = new();
    private Timer _timer;

    protected BaseWorker(string name, TimeSpan interval, ILogger logger)
    {
        _name = name;
        _interval = interval;
        Logger = logger;
    }

    protected ILogger Logger { get; }

    public abstract void Elapsed();

    public void Start()
    {
        // The first tick comes after one interval, not at once.
        _timer = new Timer(_ => Tick(), null, _interval, _interval);
    }

    private void Tick()
    {
        // Skips a tick while the previous Elapsed still runs, so runs never overlap.
        if (!Monitor.TryEnter(_running))
            return;

        try
        {
            Elapsed();
        }
        catch (Exception ex)
        {
            // Logged, never rethrown, so one failing run does not stop later ticks.
            Logger.Error(ex, "{WorkerName} failed", _name);
        }
        finally
        {
            Monitor.Exit(_running);
        }
    }

    public void Dispose()
    {
        // Stops future ticks; a run already in progress can finish after this returns.
        _timer?.Dispose();
    }
}
