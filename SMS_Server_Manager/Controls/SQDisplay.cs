using System.Drawing;
using System.Windows.Forms;

namespace SMS_Server_Manager.Controls
{
    /// <summary>
    /// Shows a signal quality of 0-100 as five rising bars over the background image; a bar is
    /// filled for each fifth reached.
    /// </summary>
    public class SQDisplay : UserControl
    {
        private int signalQuality;

        public int SignalQuality
        {
            get
            {
                return signalQuality;
            }
            set
            {
                signalQuality = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int width = Width / 5;
            for (int i = 0; i < 5; i++)
            {
                int height = Height * (i + 1) / 5 - 1;
                Rectangle bar = new Rectangle(i * width + 1, Height - height - 1, width - 3, height);
                if (signalQuality > i * 20)
                    e.Graphics.FillRectangle(Brushes.Green, bar);
                e.Graphics.DrawRectangle(Pens.Gray, bar);
            }
        }
    }
}
