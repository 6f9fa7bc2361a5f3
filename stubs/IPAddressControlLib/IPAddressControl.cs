// Stand-in for IPAddressControlLib (IPAddressControl), written for this project: a field for an IPv4 address.

using System;
using System.Drawing;
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public delegate void FieldChangedEventHandler(object sender, FieldChangedEventArgs e);

    public class FieldChangedEventArgs : EventArgs
    {
        public FieldChangedEventArgs(int fieldIndex, string text)
        {
            FieldIndex = fieldIndex;
            Text = text;
        }

        public int FieldIndex { get; private set; }
        public string Text { get; private set; }
    }

    /// <summary>
    /// Four fields of 0 to 255 separated by dots. Text is the address as "a.b.c.d"; an empty field
    /// counts as 0. Typing a dot or a third digit moves on to the next field.
    /// </summary>
    public class IPAddressControl : UserControl
    {
        private const int DotWidth = 8;
        private readonly TextBox[] m_fields = new TextBox[4];
        private readonly Label[] m_dots = new Label[3];
        private bool m_bReadOnly = false;

        public event FieldChangedEventHandler FieldChangedEvent;

        public IPAddressControl()
        {
            SuspendLayout();
            for (int i = 0; i < 4; i++)
            {
                int index = i;
                TextBox field = new TextBox();
                field.BorderStyle = System.Windows.Forms.BorderStyle.None;
                field.MaxLength = 3;
                field.TextAlign = HorizontalAlignment.Center;
                field.KeyPress += delegate (object sender, KeyPressEventArgs e) { OnFieldKeyPress(index, e); };
                field.TextChanged += delegate { OnFieldTextChanged(index); };
                m_fields[i] = field;
                Controls.Add(field);
                if (i < 3)
                {
                    m_dots[i] = new Label { Text = ".", TextAlign = ContentAlignment.BottomCenter, Width = DotWidth };
                    Controls.Add(m_dots[i]);
                }
            }
            Size = new Size(131, 20);
            ResumeLayout();
        }

        public bool ReadOnly
        {
            get { return m_bReadOnly; }
            set
            {
                m_bReadOnly = value;
                foreach (TextBox tb in m_fields)
                    tb.ReadOnly = value;
            }
        }

        public override string Text
        {
            get
            {
                string[] parts = new string[4];
                for (int i = 0; i < 4; i++)
                    parts[i] = m_fields[i].Text.Length > 0 ? m_fields[i].Text : "0";
                return string.Join(".", parts);
            }
            set
            {
                string[] parts = (value ?? "").Split('.');
                for (int i = 0; i < 4; i++)
                    m_fields[i].Text = i < parts.Length ? parts[i].Trim() : "";
            }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            if (m_fields[3] == null)
                return;
            foreach (TextBox tb in m_fields)
                tb.BackColor = BackColor;
            foreach (Label dot in m_dots)
                dot.BackColor = BackColor;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (m_fields[3] == null)
                return;
            int width = (ClientSize.Width - 3 * DotWidth) / 4;
            int height = ClientSize.Height;
            int x = 0;
            for (int i = 0; i < 4; i++)
            {
                TextBox field = m_fields[i];
                field.SetBounds(x, Math.Max(0, (height - field.Height) / 2), width, field.Height);
                x += width;
                if (i < 3)
                {
                    m_dots[i].SetBounds(x, 0, DotWidth, height);
                    x += DotWidth;
                }
            }
        }

        private void OnFieldKeyPress(int index, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
            {
                e.Handled = true;
                if (index < 3 && m_fields[index].SelectionLength == 0 && m_fields[index].Text.Length > 0)
                    FocusField(index + 1);
            }
            else if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;
        }

        /// <summary>
        /// Keeps a field within 255 and moves on after its third digit.
        /// </summary>
        private void OnFieldTextChanged(int index)
        {
            TextBox field = m_fields[index];
            int value;
            if (field.Text.Length > 0 && int.TryParse(field.Text, out value) && value > 255)
            {
                field.Text = "255";
                return;
            }
            if (FieldChangedEvent != null)
                FieldChangedEvent(this, new FieldChangedEventArgs(index, field.Text));
            if (field.Focused && field.Text.Length == 3 && index < 3)
                FocusField(index + 1);
        }

        private void FocusField(int index)
        {
            m_fields[index].Focus();
            m_fields[index].SelectAll();
        }
    }
}
