/*
 * A fixed-size dialog that shows an update message with an icon, Yes and No buttons and a check
 * box for ignoring the update. The constructor sets the text and caption and picks a system icon
 * from the MessageBoxIcon value. The caller reads the DialogResult chosen by the buttons, and
 * IgnoreUpdate gives the check box state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace MivoZa
{
    public class LiveUpdateConfirmForm : Form
    {
        private System.ComponentModel.IContainer components;

        public LiveUpdateConfirmForm(String text, String caption, MessageBoxIcon icon)
        {
            this.InitializeComponent();

            pictureIcon.Image = System.Drawing.SystemIcons.Question.ToBitmap();
            this.labelMessage.Text = text;
           this.Text = caption;

            // Hand, Asterisk, Question and Exclamation share their values with Error, Stop,
            // Information and Warning, so those names map here too. None, or any value not listed,
            // throws InvalidEnumArgumentException.
            switch(icon)
            {
                case MessageBoxIcon.Hand:
                    pictureIcon.Image = System.Drawing.SystemIcons.Error.ToBitmap();
                    break;

                case MessageBoxIcon.Asterisk:
                    pictureIcon.Image = System.Drawing.SystemIcons.Information.ToBitmap();
                    break;

                case MessageBoxIcon.Question:
                    pictureIcon.Image = System.Drawing.SystemIcons.Question.ToBitmap();
                    break;

                case MessageBoxIcon.Exclamation:
                    pictureIcon.Image = System.Drawing.SystemIcons.Warning.ToBitmap();
                    break;

                default:
                    throw new InvalidEnumArgumentException();
            }
        }

        public Boolean IgnoreUpdate
        {
            // Read by the caller after ShowDialog returns to learn whether to skip this version.
            get { return checkIgnore.Checked; }
        }

        private void onMessageClick(object sender, EventArgs e)
        {
            // Clicking the message label moves focus back to the form.
            this.Focus();
        }

        private Panel panel1;
        private System.Windows.Forms.Button buttonYes;
        private System.Windows.Forms.Button buttonNo;
        private System.Windows.Forms.PictureBox pictureIcon;
        private System.Windows.Forms.Label labelMessage;
        private CheckBox checkIgnore;

      
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Each button's DialogResult closes the modal dialog with Yes or No without any click
        /// handler; positions and texts come from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LiveUpdateConfirmForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelMessage = new System.Windows.Forms.Label();
            this.pictureIcon = new System.Windows.Forms.PictureBox();
            this.checkIgnore = new System.Windows.Forms.CheckBox();
            this.buttonYes = new System.Windows.Forms.Button();
            this.buttonNo = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.labelMessage);
            this.panel1.Controls.Add(this.pictureIcon);
            this.panel1.Name = "panel1";
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Click += new System.EventHandler(this.onMessageClick);
            // 
            // pictureIcon
            // 
            resources.ApplyResources(this.pictureIcon, "pictureIcon");
            this.pictureIcon.Name = "pictureIcon";
            this.pictureIcon.TabStop = false;
            // 
            // checkIgnore
            // 
            resources.ApplyResources(this.checkIgnore, "checkIgnore");
            this.checkIgnore.Name = "checkIgnore";
            this.checkIgnore.UseVisualStyleBackColor = true;
            // 
            // buttonYes
            // 
            resources.ApplyResources(this.buttonYes, "buttonYes");
            this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.UseVisualStyleBackColor = true;
            // 
            // buttonNo
            // 
            resources.ApplyResources(this.buttonNo, "buttonNo");
            this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.UseVisualStyleBackColor = true;
            // 
            // LiveUpdateConfirmForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonNo);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.checkIgnore);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LiveUpdateConfirmForm";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
