/*
 * Stands in for a progress bar handed in by the caller. It records what the code under test sets
 * (range, value and label text) so a test can read each back. The label can only be written
 * through LabelText and read through Label.
 */
using QuataTro.Automation;

namespace QuataTro.Sdi.Tests
{
    /// <summary>
    /// The caller's progress bar, as a test hands it in.
    /// </summary>
    internal class TestBar : IProgressBar
    {
        private int m_Minimum;
        private int m_Maximum;
        private int m_Value;
        private string m_Label;

        /// <summary>
        /// Sets all three at once, with no check that value lies between minimum and maximum.
        /// </summary>
        public void SetRange(int minimum, int maximum, int value)
        {
            m_Minimum = minimum;
            m_Maximum = maximum;
            m_Value = value;
        }

        public int Minimum
        {
            get { return m_Minimum; }
        }

        public int Maximum
        {
            get { return m_Maximum; }
        }

        public int Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public string LabelText
        {
            set { m_Label = value; }
        }

        public string Label
        {
            get { return m_Label; }
        }
    }
}
