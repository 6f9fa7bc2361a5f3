/*
 * Shows a welcome picture scaled to 95% of the primary screen's working-area width, with a
 * settable text line below it. The constructor loads Welcome.jpg from the folder returned by
 * IMGPfad and logs any load failure, leaving the picture box empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace GrafPro2.MainForm
{
    public class ctrlWelcome : UserControl
    {
        private Label labelText;
        private PictureBox pictureBox;
        private IContainer components = null;

        /// <summary>
        /// Keeps the aspect ratio by deriving the height from the width factor. For example, a
        /// 1000x600 image at width 1900 gives factor 1.9 and height 1140.
        /// </summary>
        public Image SkaliereImage(Image pic, int iWidth)
        {
            float nFaktorW = (float)iWidth / (float)pic.Width;
            int iNeueBreite = iWidth;
            // The int cast truncates any fractional height.
            int iNeueHoehe = (int)((float)pic.Height *nFaktorW);
            Image quellImage=new Bitmap(pic,iNeueBreite,iNeueHoehe);

            Image zielImage = new Bitmap(iNeueBreite,iNeueHoehe);
            Graphics g = Graphics.FromImage(zielImage);
            g.DrawImageUnscaled(quellImage,0,0);
            return zielImage;
        }

        public ctrlWelcome()
        {
            InitializeComponent();

            Image pic = null;
            try
            {
                pic = Image.FromFile(System.IO.Path.Combine(IXRIRIO.E33_Utils.DriveUtil.IMGPfad(), "Welcome.jpg"));
            }
            catch (Exception ex)
            {
                IXRIRIO.E33_Utils.Exception.GPException gex = IXRIRIO.E33_Utils.Exception.GPException.CastException(ex);
                IXRIRIO.E33_Utils.EventLog.SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gex);
            }

            if (pic != null)
            {
                // A working area 1920 pixels wide gives a target width of 1824. The picture box
                // uses AutoSize, so it grows to fit the image.
                pic = SkaliereImage(pic, (int)((float)Screen.PrimaryScreen.WorkingArea.Width * 0.95F));
                
                this.pictureBox.Image = pic;
            }
        }

        public string InfoText
        {
            set
            {
                // The label uses AutoSize, so it widens to fit the text.
                this.labelText.Text = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelText = new Label();
            this.pictureBox = new PictureBox();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // labelText
            // 
            this.labelText.AutoSize = true;
            this.labelText.Font = new Font("Microsoft Sans Serif", 24F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelText.ForeColor = SystemColors.ControlText;
            this.labelText.Location = new Point(29, 565);
            this.labelText.Name = "labelText";
            this.labelText.Size = new Size(0, 37);
            this.labelText.TabIndex = 0;
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new Point(34, 29);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(540, 494);
            this.pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox.TabIndex = 1;
            this.pictureBox.TabStop = false;
            // 
            // ctrlWelcome
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.labelText);
            this.DoubleBuffered = true;
            this.Name = "ctrlWelcome";
            this.Size = new Size(651, 641);
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
