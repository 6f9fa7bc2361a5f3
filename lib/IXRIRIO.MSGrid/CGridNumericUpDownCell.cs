/*
 * Keeps a decimal value within minimumValue..maximumValue and edits it in a NumericUpDown that the
 * grid places over the cell. Every setter calls Changed so the grid redraws. ReadEditor takes the
 * typed text back through Value, so the range applies again after editing.
 */
using System.Globalization;
using System.Windows.Forms;

namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// A whole-number cell edited with a numeric up-down control between minimumValue and
  /// maximumValue; a value set outside the range is brought into it.
  /// </summary>
  public class CGridNumericUpDownCell : CGridCell
  {
    private decimal m_dValue;
    private decimal m_dMin;
    private decimal m_dMax = 100;

    public decimal minimumValue
    {
      get { return m_dMin; }
      set { m_dMin = value; Changed(); }
    }

    public decimal maximumValue
    {
      get { return m_dMax; }
      set { m_dMax = value; Changed(); }
    }

    public decimal Value
    {
      get { return m_dValue; }
      set { m_dValue = Limit(value); Changed(); }
    }

    private decimal Limit(decimal d)
    {
      // With min above max no clamping happens, e.g. min 10, max 5 keeps 7.
      if (m_dMin > m_dMax) return d;
      return d < m_dMin ? m_dMin : (d > m_dMax ? m_dMax : d);
    }

    internal override string DisplayText { get { return StringValue; } }

    internal override string StringValue
    {
      get { return m_dValue.ToString(CultureInfo.InvariantCulture); }
      set { Value = IXRIRIO.E33_Utils.GpConvert.ToDecimal(value); }
    }

    internal override object RawValue
    {
      get { return m_dValue; }
      // Bypasses Limit; the grid uses it to restore the old value when an edit is cancelled.
      set { m_dValue = (decimal)value; Changed(); }
    }

    internal override Control CreateEditor()
    {
      NumericUpDown nud = new NumericUpDown();
      nud.Minimum = m_dMin;
      // When max lies below min, min is used for both, so the editor gets a valid range.
      nud.Maximum = m_dMax < m_dMin ? m_dMin : m_dMax;
      nud.Value = m_dValue < nud.Minimum ? nud.Minimum : (m_dValue > nud.Maximum ? nud.Maximum : m_dValue);
      nud.TextAlign = m_Align;
      return nud;
    }

    internal override void ReadEditor(Control ctrl)
    {
      NumericUpDown nud = (NumericUpDown)ctrl;
      // Typed text may not have reached nud.Value yet.
      decimal d;
      // Current culture first, then invariant, e.g. "1,5" under a German culture is 1.5. Rounding
      // to DecimalPlaces (0 unless a handler of editControlCreated changes it) uses banker's
      // rounding: "2.5" gives 2, "3.5" gives 4. Value then clamps it.
      if (decimal.TryParse(nud.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out d) ||
          decimal.TryParse(nud.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out d))
        Value = decimal.Round(d, nud.DecimalPlaces);
      else
        Value = nud.Value;
    }
  }
}
