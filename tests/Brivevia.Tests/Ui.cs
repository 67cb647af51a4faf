using System.Diagnostics;
using System.Windows.Forms;

// The forms and serverInfo's caches are shared by the whole test run.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Brivevia.Tests;

internal static class Ui
{
    /// <summary>Runs this thread's messages until the condition holds or the time is up.</summary>
    public static bool PumpUntil(Func<bool> condition, int timeoutMs)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.ElapsedMilliseconds < timeoutMs)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }

        return condition();
    }

    public static T Find<T>(Control parent) where T : Control => parent.Controls.OfType<T>().Single();

    public static string[] Lines(ListBox list) => list.Items.Cast<object>().Select(list.GetItemText).ToArray();
}
