/*
 * Holds one floating text entry: its text, position, remaining time, colour and visibility. It has
 * no behaviour beyond storing these values.
 */
using Microsoft.Xna.Framework;

namespace BattleSub.Classes
{
    class EachFloatingNumber
    {
        private string _Text;

        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        private int _RelativeX;

        public int RelativeX
        {
            get { return _RelativeX; }
            set { _RelativeX = value; }
        }
        private int _RelativeY;

        public int RelativeY
        {
            get { return _RelativeY; }
            set { _RelativeY = value; }
        }
        private double _TimeLeft;

        public double TimeLeft
        {
            get { return _TimeLeft; }
            set { _TimeLeft = value; }
        }
        private bool _IsVisible;

        public bool IsVisible
        {
            get { return _IsVisible; }
            set { _IsVisible = value; }
        }
        private Color _TextColor;

        public Color TextColor
        {
            get { return _TextColor; }
            set { _TextColor = value; }
        }
        /// <summary>
        /// Copies each argument into its property and starts the entry visible; TimeLeft takes L as
        /// given, with no check for zero or negative values.
        /// </summary>
        public EachFloatingNumber(string T, int X, int Y, double L, Color c)
        {
            Text = T;
            RelativeX = X;
            RelativeY = Y;
            TimeLeft = L;
            TextColor = c;
            IsVisible = true;
        }
    }
}
