using System.Windows.Forms;

namespace Brivevia.Forms;

/// <summary>
/// A Panel that paints double-buffered, so a strip repainted many times a second (the splash's
/// marquee) does not flicker.
/// </summary>
public class BufferedPanel : Panel
{
    public BufferedPanel()
    {
        DoubleBuffered = true;
    }
}
