/*
 * Shows a borderless, topmost splash window with rounded corners and a drop shadow. It fades in on
 * Load, slides a bar along a thin bottom strip, and draws a status line and the assembly version
 * over a picture. Other threads can change the status, clear the topmost flag or ask it to close,
 * and each public method moves itself onto the UI thread. CloseSplash keeps the window up at least
 * 900 ms after Load, then fadeTimer fades it out and closes it, steered by the shared
 * _fadeDirection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Brivevia.Forms;

public class ProgressbarForm : Form
{
    private static readonly Color BrandBlue = Color.FromArgb(29, 73, 166);
    private static readonly Color StripTrack = Color.FromArgb(203, 217, 240);

    /// <summary>
    /// Least time between Load and the start of the fade-out, enforced by CloseSplash through
    /// holdTimer.
    /// </summary>
    private static readonly TimeSpan MinimumOnScreen = TimeSpan.FromMilliseconds(900);

    /// <summary>
    /// Class-style bit added in CreateParams so the borderless window still casts a shadow.
    /// </summary>
    private const int CS_DROPSHADOW = 0x20000;
    private const int CornerRadius = 10;

    private readonly string _version;
    /// <summary>
    /// Left edge of the moving chunk as a fraction of strip width, running from -ChunkFraction to
    /// just past 1 + ChunkFraction so the chunk slides fully in and out.
    /// </summary>
    private double _marqueePos = 0;
    /// <summary>
    /// The range of 1.5 over 0.012 per 30 ms tick gives 125 ticks, about 3.75 seconds per pass.
    /// </summary>
    private const double MarqueeStep = 0.012;
    private const double ChunkFraction = 0.25;
    /// <summary>
    /// 1 fades in, -1 fades out, 0 leaves opacity alone.
    /// </summary>
    private int _fadeDirection = 0;

    private IContainer components;
    private BufferedPanel marqueeStrip;
    private PictureBox GifpictureBox;
    private System.Windows.Forms.Timer marqueeTimer;
    private System.Windows.Forms.Timer fadeTimer;
    private System.Windows.Forms.Timer holdTimer;

    [DllImport("gdi32.dll", SetLastError = true)]
    private static extern IntPtr CreateRoundRectRgn(
        int left, int top, int right, int bottom,
        int widthEllipse, int heightEllipse);

    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);

    private string _status = "Starting...";

    public ProgressbarForm()
    {
        InitializeComponent();

        Version? v = Assembly.GetExecutingAssembly().GetName().Version;
        _version = v is null ? string.Empty : "v" + v.ToString(3);
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams cp = base.CreateParams;
            cp.ClassStyle |= CS_DROPSHADOW;
            return cp;
        }
    }

    private void ProgressbarForm_Load(object sender, EventArgs e)
    {
        IntPtr hRgn = CreateRoundRectRgn(0, 0, Width, Height, CornerRadius, CornerRadius);
        if (hRgn != IntPtr.Zero)
        {
            Region = Region.FromHrgn(hRgn);
            // The GDI region handle is freed once the form's Region has been built from it.
            DeleteObject(hRgn);
        }

        // The form starts transparent and rises 0.1 per 15 ms tick, so it is fully shown after 10
        // ticks. _shownAt is reset here so the minimum time counts from Load.
        Opacity = 0;
        _fadeDirection = 1;
        _shownAt = DateTime.UtcNow;
        fadeTimer.Start();
        marqueeTimer.Start();
    }

    private DateTime _shownAt = DateTime.UtcNow;

    public void SetStatus(string text)
    {
        // Without a live handle Invoke and BeginInvoke cannot run, so such calls are dropped.
        if (IsDisposed || !IsHandleCreated)
        {
            return;
        }

        if (InvokeRequired)
        {
            try
            {
                // The catch covers the handle being destroyed between the check above and this
                // call.
                BeginInvoke(new Action(() => SetStatus(text)));
            }
            catch (InvalidOperationException)
            {
            }

            return;
        }

        _status = text ?? string.Empty;
        // Repaints the picture box, where GifpictureBox_Paint draws _status.
        GifpictureBox.Invalidate();
    }

    public void ReleaseTopMost()
    {
        if (IsDisposed || !IsHandleCreated)
        {
            return;
        }

        if (InvokeRequired)
        {
            try
            {
                // Unlike the other methods this waits, so the caller returns only after TopMost is
                // cleared.
                Invoke(new Action(ReleaseTopMost));
            }
            catch (InvalidOperationException)
            {
            }

            return;
        }

        TopMost = false;
    }

    public void CloseSplash()
    {
        if (IsDisposed || !IsHandleCreated)
        {
            return;
        }

        if (InvokeRequired)
        {
            try
            {
                BeginInvoke(new Action(CloseSplash));
            }
            catch (InvalidOperationException)
            {
            }

            return;
        }

        TimeSpan visible = DateTime.UtcNow - _shownAt;
        TimeSpan remaining = MinimumOnScreen - visible;
        // After 900 ms or more on screen the fade starts at once.
        if (remaining > TimeSpan.Zero)
        {
            // Holds the rest of the minimum time before fading, rounded up: the timer refuses 0. For
            // example, a close request 300 ms after Load waits another 600 ms.
            holdTimer.Interval = (int)Math.Ceiling(remaining.TotalMilliseconds);
            holdTimer.Start();
            return;
        }

        BeginFadeOut();
    }

    private void holdTimer_Tick(object sender, EventArgs e)
    {
        // Stopping first makes the hold fire only once.
        holdTimer.Stop();
        BeginFadeOut();
    }

    private void BeginFadeOut()
    {
        // A fade-out begun during the fade-in starts from the current opacity.
        _fadeDirection = -1;
        fadeTimer.Start();
    }

    private void fadeTimer_Tick(object sender, EventArgs e)
    {
        if (_fadeDirection > 0)
        {
            Opacity = Math.Min(1.0, Opacity + 0.1);
            if (Opacity >= 1.0)
            {
                _fadeDirection = 0;
                fadeTimer.Stop();
            }
        }
        else if (_fadeDirection < 0)
        {
            // From full opacity this takes 9 ticks, since 1 / 0.12 is about 8.3.
            Opacity = Math.Max(0.0, Opacity - 0.12);
            if (Opacity <= 0)
            {
                fadeTimer.Stop();
                marqueeTimer.Stop();
                Close();
            }
        }
        else
        {
            fadeTimer.Stop();
        }
    }

    private void marqueeTimer_Tick(object sender, EventArgs e)
    {
        _marqueePos += MarqueeStep;
        // Once the chunk has passed the right end it restarts at -0.25, hidden left of the strip.
        if (_marqueePos > 1.0 + ChunkFraction)
        {
            _marqueePos = -ChunkFraction;
        }

        marqueeStrip.Invalidate();
    }

    private void marqueeStrip_Paint(object sender, PaintEventArgs e)
    {
        e.Graphics.Clear(StripTrack);

        int stripW = marqueeStrip.Width;
        // On a 786-px strip the chunk is 196 px wide and at position 0.5 starts at x 393.
        int chunkW = (int)(stripW * ChunkFraction);
        int chunkX = (int)(_marqueePos * stripW);

        using var accent = new SolidBrush(BrandBlue);
        e.Graphics.FillRectangle(accent, chunkX, 0, chunkW, marqueeStrip.Height);
    }

    private void GifpictureBox_Paint(object sender, PaintEventArgs e)
    {
        e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

        // The status sits 46 px above the picture's bottom; the smaller version text sits 4 px
        // lower.
        int statusY = GifpictureBox.Height - 46;

        using var statusFont = new Font("Century Gothic", 10.5f, FontStyle.Regular);
        using var versionFont = new Font("Century Gothic", 8.5f, FontStyle.Regular);

        TextRenderer.DrawText(e.Graphics, _status, statusFont,
            new Point(30, statusY), BrandBlue);

        // Measuring the text puts the version's right edge 30 px from the picture's right edge.
        Size vSize = TextRenderer.MeasureText(e.Graphics, _version, versionFont);
        TextRenderer.DrawText(e.Graphics, _version, versionFont,
            new Point(GifpictureBox.Width - 30 - vSize.Width, statusY + 4),
            BrandBlue);
    }

    private void GifpictureBox_Click(object sender, EventArgs e)
    {
        // A click ends the splash early, still after the minimum time.
        CloseSplash();
    }

    private void ProgressbarForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        marqueeTimer.Stop();
        fadeTimer.Stop();
    }

    protected override void Dispose(bool disposing)
    {
        // components owns the three timers, so they are disposed here too.
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// holdTimer gets no interval here; CloseSplash sets one before starting it.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressbarForm));
        marqueeStrip = new BufferedPanel();
        GifpictureBox = new PictureBox();
        marqueeTimer = new System.Windows.Forms.Timer(components);
        fadeTimer = new System.Windows.Forms.Timer(components);
        holdTimer = new System.Windows.Forms.Timer(components);
        ((ISupportInitialize)GifpictureBox).BeginInit();
        SuspendLayout();
        //
        // marqueeStrip
        //
        marqueeStrip.BackColor = StripTrack;
        marqueeStrip.Dock = DockStyle.Bottom;
        marqueeStrip.Location = new Point(0, 442);
        marqueeStrip.Name = "marqueeStrip";
        marqueeStrip.Size = new Size(786, 4);
        marqueeStrip.TabIndex = 0;
        marqueeStrip.Paint += new PaintEventHandler(marqueeStrip_Paint);
        //
        // GifpictureBox
        //
        GifpictureBox.BackColor = Color.FromArgb(227, 235, 247);
        GifpictureBox.Dock = DockStyle.Fill;
        GifpictureBox.Image = Brivevia.Properties.Resources.Cluo2025;
        GifpictureBox.Location = new Point(0, 0);
        GifpictureBox.Name = "GifpictureBox";
        GifpictureBox.Size = new Size(786, 442);
        GifpictureBox.SizeMode = PictureBoxSizeMode.Zoom;
        GifpictureBox.TabIndex = 1;
        GifpictureBox.TabStop = false;
        GifpictureBox.Paint += new PaintEventHandler(GifpictureBox_Paint);
        GifpictureBox.Click += new EventHandler(GifpictureBox_Click);
        //
        // marqueeTimer
        //
        marqueeTimer.Enabled = false;
        marqueeTimer.Interval = 30;
        marqueeTimer.Tick += new EventHandler(marqueeTimer_Tick);
        //
        // fadeTimer
        //
        fadeTimer.Enabled = false;
        fadeTimer.Interval = 15;
        fadeTimer.Tick += new EventHandler(fadeTimer_Tick);
        //
        // holdTimer
        //
        holdTimer.Enabled = false;
        holdTimer.Tick += new EventHandler(holdTimer_Tick);
        //
        // ProgressbarForm
        //
        AutoScaleDimensions = new SizeF(96f, 96f);
        AutoScaleMode = AutoScaleMode.Dpi;
        BackColor = Color.FromArgb(227, 235, 247);
        ClientSize = new Size(786, 446);
        Controls.Add(GifpictureBox);
        Controls.Add(marqueeStrip);
        Font = new Font("Century Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point);
        FormBorderStyle = FormBorderStyle.None;
        Icon = (Icon)resources.GetObject("$this.Icon");
        Name = "ProgressbarForm";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        Text = "Cluo";
        TopMost = true;
        FormClosing += new FormClosingEventHandler(ProgressbarForm_FormClosing);
        Load += new EventHandler(ProgressbarForm_Load);
        ((ISupportInitialize)GifpictureBox).EndInit();
        ResumeLayout(false);
    }
}
