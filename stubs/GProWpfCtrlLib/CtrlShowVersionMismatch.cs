// Stand-in for GProWpfCtrlLib, written for this project: a dialog listing what a station's firmware does not support.

using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;

namespace GProWpfCtrlLib
{
    /// <summary>
    /// Shows a station with its firmware version, and in two lists the function blocks and the
    /// inputs/outputs that this version does not support; a list row is one SaPropertyList, its
    /// columns are the property names (PLAN, FB, FB_TYP, ...).
    /// </summary>
    public class CtrlShowVersionMismatch : Form
    {
        public class Data
        {
            public uint StationCPU { get; set; }
            public string IpCPU { get; set; }
            public string TypCPU { get; set; }
            public double VersionCPU { get; set; }
            public List<SaPropertyList> NotSupportedFBsAtCpu { get; set; }
            public List<SaPropertyList> NotSupportedPartsCpu { get; set; }
        }

        public CtrlShowVersionMismatch(Data data)
        {
            Text = "Versionskonflikt Station " + data.StationCPU;
            ClientSize = new Size(700, 480);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;

            Label lblStation = new Label();
            lblStation.Dock = DockStyle.Top;
            lblStation.Height = 24;
            lblStation.TextAlign = ContentAlignment.MiddleLeft;
            lblStation.Text = string.Format(CultureInfo.InvariantCulture, "Station {0}   IP {1}   Typ {2}   Version {3}",
                data.StationCPU, data.IpCPU, data.TypCPU, data.VersionCPU);

            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Dock = DockStyle.Bottom;
            AcceptButton = btnOk;

            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.Orientation = Orientation.Horizontal;
            split.Panel1.Controls.Add(CreateList("Nicht unterstützte Funktionsbausteine", data.NotSupportedFBsAtCpu));
            split.Panel2.Controls.Add(CreateList("Nicht unterstützte Ein- und Ausgänge", data.NotSupportedPartsCpu));

            Controls.Add(split);
            Controls.Add(lblStation);
            Controls.Add(btnOk);
        }

        private static Control CreateList(string title, List<SaPropertyList> rows)
        {
            GroupBox box = new GroupBox();
            box.Text = title;
            box.Dock = DockStyle.Fill;

            ListView list = new ListView();
            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.FullRowSelect = true;
            box.Controls.Add(list);
            if (rows == null)
                return box;

            List<string> columns = new List<string>();
            foreach (SaPropertyList row in rows)
                foreach (SaProperty prop in row)
                    if (!columns.Contains(prop.Name))
                        columns.Add(prop.Name);
            foreach (string column in columns)
                list.Columns.Add(column, 120);

            foreach (SaPropertyList row in rows)
            {
                string[] cells = new string[columns.Count];
                for (int i = 0; i < cells.Length; i++)
                    cells[i] = "";
                foreach (SaProperty prop in row)
                    cells[columns.IndexOf(prop.Name)] = prop.Wert;
                list.Items.Add(new ListViewItem(cells));
            }
            return box;
        }
    }
}
