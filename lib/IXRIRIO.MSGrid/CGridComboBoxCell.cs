using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// A cell whose value is chosen from items in a combo box. A list cell takes only the items; an
  /// editable one also takes typed text (at most maxLength characters of allowedChars, when set).
  /// </summary>
  public class CGridComboBoxCell : CGridCell
  {
    private string m_strValue = "";
    private int m_iSel = -1;
    /// <summary>Typed text is taken (drop-down combo); otherwise only the items (drop-down list).</summary>
    internal bool m_bEditable;

    public List<string> items { get; private set; }
    /// <summary>0 = no limit.</summary>
    public int maxLength { get; set; }
    /// <summary>null or empty = any character.</summary>
    public char[] allowedChars { get; set; }

    public CGridComboBoxCell()
    {
      items = new List<string>();
    }

    public string Value
    {
      get { return m_strValue; }
      set
      {
        m_strValue = value ?? "";
        // An item found elsewhere moves the selection; a text not (yet) in the items keeps it, so
        // an item can be renamed by setting Value and then the item.
        if (!IsSel(m_iSel))
        {
          int i = items.IndexOf(m_strValue);
          if (i >= 0) m_iSel = i;
        }
        Changed();
      }
    }

    /// <summary>The position of the value in the items; -1 if it is none of them.</summary>
    public int selectedIndex
    {
      get { return IsSel(m_iSel) ? m_iSel : items.IndexOf(m_strValue); }
    }

    private bool IsSel(int i)
    {
      return i >= 0 && i < items.Count && items[i] == m_strValue;
    }

    internal override string DisplayText { get { return m_strValue; } }

    internal override string StringValue
    {
      get { return Value; }
      set { Value = value; }
    }

    internal override object RawValue
    {
      get { return new object[] { m_strValue, m_iSel }; }
      set { object[] a = (object[])value; m_iSel = (int)a[1]; Value = (string)a[0]; }
    }

    internal override Control CreateEditor()
    {
      ComboBox cb = new ComboBox();
      cb.DropDownStyle = m_bEditable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
      cb.Items.AddRange(items.ToArray());
      cb.SelectedIndex = selectedIndex;
      if (m_bEditable)
      {
        cb.Text = m_strValue;
        if (maxLength > 0) cb.MaxLength = maxLength;
        if (allowedChars != null && allowedChars.Length > 0)
          cb.KeyPress += delegate(object s, KeyPressEventArgs e)
          {
            if (!char.IsControl(e.KeyChar) && Array.IndexOf(allowedChars, e.KeyChar) < 0) e.Handled = true;
          };
      }
      return cb;
    }

    internal override void ReadEditor(Control ctrl)
    {
      ComboBox cb = (ComboBox)ctrl;
      int i = cb.SelectedIndex;
      if (!m_bEditable && i < 0) return;   // nothing chosen: the value stays
      string str = m_bEditable ? cb.Text : items[i];
      m_iSel = (i >= 0 && i < items.Count && items[i] == str) ? i : items.IndexOf(str);
      Value = str;
    }
  }
}
