// Stand-in for SVGLibEditor, written for this project: the editing area of the vector editor.

using System;
using System.Windows;
using System.Windows.Controls;

namespace SVGLibEditor
{
    /// <summary>
    /// The graphic's data (XAML text) in a text box, with the buttons OK, Speichern (save) and
    /// Abbrechen (cancel).
    /// </summary>
    public class UserControlEditor : UserControl
    {
        public class ButtonEventArgs : EventArgs
        {
            public enum SRC
            {
                btnOkClick,
                btnCancelClick
            }

            public ButtonEventArgs(SRC tag)
            {
                Tag = tag;
            }

            public SRC Tag { get; private set; }
        }

        private readonly TextBox m_text = new TextBox();

        public event EventHandler<ButtonEventArgs> ButtonClicked;
        public event EventHandler SaveClicked;
        public event EventHandler TextChanged;

        public UserControlEditor(string text)
        {
            m_text.Text = text ?? "";
            m_text.AcceptsReturn = true;
            m_text.AcceptsTab = true;
            m_text.TextWrapping = TextWrapping.NoWrap;
            m_text.FontFamily = new System.Windows.Media.FontFamily("Consolas, Courier New");
            m_text.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            m_text.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            m_text.TextChanged += delegate { if (TextChanged != null) TextChanged(this, EventArgs.Empty); };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(CreateButton("OK", delegate { RaiseButton(ButtonEventArgs.SRC.btnOkClick); }));
            buttons.Children.Add(CreateButton("Speichern", delegate { if (SaveClicked != null) SaveClicked(this, EventArgs.Empty); }));
            buttons.Children.Add(CreateButton("Abbrechen", delegate { RaiseButton(ButtonEventArgs.SRC.btnCancelClick); }));

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(m_text);
            Content = panel;
        }

        public string Text
        {
            get { return m_text.Text; }
        }

        private void RaiseButton(ButtonEventArgs.SRC src)
        {
            if (ButtonClicked != null)
                ButtonClicked(this, new ButtonEventArgs(src));
        }

        private static Button CreateButton(string text, RoutedEventHandler click)
        {
            Button btn = new Button { Content = text, MinWidth = 80, Margin = new Thickness(4) };
            btn.Click += click;
            return btn;
        }
    }
}
