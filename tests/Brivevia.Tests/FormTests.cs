/*
 * Drives the splash, the two text dialogs and the main window on the test thread, using the Ui
 * helpers to find a control by type and to pump window messages until a condition holds or a
 * timeout in milliseconds runs out. The splash tests cover status text set from a pool thread and
 * the 900 ms minimum display time before CloseSplash disposes the form. The window tests feed
 * serverInfo's static list directly, so no database is needed.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Brivevia.Forms;
using Xunit;

namespace Brivevia.Tests;

public class FormTests
{
    [Fact]
    public void Splash_draws_a_status_set_from_another_thread()
    {
        using var splash = new ProgressbarForm();
        splash.Show();
        PictureBox picture = Ui.Find<PictureBox>(splash);
        // On the status line, right of where "Starting..." ends and left of the version.
        Rectangle band = picture.RectangleToScreen(new Rectangle(150, picture.Height - 46, 300, 16));
        // Waits for the fade-in to reach full opacity, so the empty band is read as it really
        // looks before any status is set.
        Assert.True(Ui.PumpUntil(() => splash.Opacity >= 1.0, 3000));
        Assert.Equal(0, TextPixels(band));

        // The call returns on a pool thread, so the text shows up only after the UI thread pumps
        // messages, which PumpUntil does below.
        Task.Run(() => splash.SetStatus("Connecting to the server (3/5)... please wait")).Wait();

        Assert.True(Ui.PumpUntil(() => TextPixels(band) > 0, 3000));
    }

    [Fact]
    public void CloseSplash_keeps_the_splash_up_for_its_minimum_time()
    {
        var splash = new ProgressbarForm();
        // MaxValue makes UtcNow minus it negative, so the elapsed-time assertion fails if Load
        // never ran.
        DateTime loaded = DateTime.MaxValue;
        splash.Load += (_, _) => loaded = DateTime.UtcNow;
        splash.Show();

        // Called right after Show, so almost all of the 900 ms is still left and CloseSplash has
        // to wait it out.
        Task.Run(splash.CloseSplash).Wait();

        Assert.True(Ui.PumpUntil(() => splash.IsDisposed, 5000));
        Assert.True(DateTime.UtcNow - loaded >= TimeSpan.FromMilliseconds(900));
    }

    [Fact]
    public void CloseSplash_fades_out_when_under_a_millisecond_of_the_minimum_time_is_left()
    {
        var splash = new ProgressbarForm();
        splash.Show();
        // Reads the private field by name through reflection; if it is renamed, GetField returns
        // null and SetValue throws.
        FieldInfo shownAt = typeof(ProgressbarForm).GetField("_shownAt", BindingFlags.NonPublic | BindingFlags.Instance)!;
        // As if Load had been 899.1 ms ago: 0.9 ms of the 900 ms are left.
        shownAt.SetValue(splash, DateTime.UtcNow - TimeSpan.FromMilliseconds(899.1));
        // With 0.9 ms left, the form must still close and be disposed rather than hang.
        splash.CloseSplash();

        Assert.True(Ui.PumpUntil(() => splash.IsDisposed, 5000));
    }

    [Theory]
    [InlineData(typeof(TermsAndConditions), "Ralvonor TERMS OF USE")]
    [InlineData(typeof(PrivacyNotes), "Privacy Notice")]
    public void A_dialog_shows_its_text_and_its_Close_button_closes_it(Type dialogType, string heading)
    {
        var dialog = (Form)Activator.CreateInstance(dialogType);
        dialog.Show();
        Assert.StartsWith(heading, Ui.Find<RichTextBox>(dialog).Text);

        Ui.Find<Button>(dialog).PerformClick();

        Assert.True(Ui.PumpUntil(() => dialog.IsDisposed, 3000));
    }

    [Fact]
    public void MainWindow_lists_the_servers_in_their_order_by_country_and_name()
    {
        // Sets the static list directly, in US-then-DE order; the expected lines keep that order
        // and use the "country  --  name" format.
        serverInfo._serverinfo = new List<serverInfo>
        {
            new() { IPAddress_Name = "US", ServerName = "S2" },
            new() { IPAddress_Name = "DE", ServerName = "S1" }
        };
        using var window = new MainWindow();
        window.Show();

        Assert.Equal(new[] { "US  --  S2", "DE  --  S1" }, Ui.Lines(Ui.Find<ListBox>(window)));
    }

    [Theory]
    [InlineData("Terms_btn", typeof(TermsAndConditions))]
    [InlineData("Privacy_btn", typeof(PrivacyNotes))]
    public void MainWindow_opens_each_dialog(string button, Type dialogType)
    {
        using var window = new MainWindow();
        window.Show();
        Form? opened = null;
        // The timer ticks on the UI thread inside the modal dialog's own message loop, which is
        // how the dialog gets closed while PerformClick is still blocked.
        using var closer = new System.Windows.Forms.Timer { Interval = 100 };
        closer.Tick += (_, _) =>
        {
            Form? dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType() == dialogType);
            if (dialog == null) return;
            opened = dialog;
            Assert.True(dialog.Modal);
            dialog.Close();
        };
        closer.Start();

        // Returns once the modal dialog has closed.
        ((Button)window.Controls[button]).PerformClick();

        Assert.IsType(dialogType, opened);
    }

    // Pixels of the blue status text: the splash is light blue-grey where nothing is drawn.
    private static int TextPixels(Rectangle screenArea)
    {
        // Copies the screen area into a bitmap and counts pixels whose red channel is below 150;
        // the lighter background stays above that, so 0 means no text was drawn.
        using var shot = new Bitmap(screenArea.Width, screenArea.Height);
        using (Graphics g = Graphics.FromImage(shot))
            g.CopyFromScreen(screenArea.Location, Point.Empty, screenArea.Size);
        int count = 0;
        for (int x = 0; x < shot.Width; x++)
        for (int y = 0; y < shot.Height; y++)
            if (shot.GetPixel(x, y).R < 150) count++;
        return count;
    }
}
