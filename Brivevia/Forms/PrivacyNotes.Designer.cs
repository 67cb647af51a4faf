namespace Brivevia.Forms
{
    partial class PrivacyNotes
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrivacyNotes));
            rtbPrivacy = new RichTextBox();
            Close_btn = new Button();
            SuspendLayout();
            // 
            // rtbPrivacy
            // 
            rtbPrivacy.Anchor = AnchorStyles.Top;
            rtbPrivacy.Location = new Point(12, 12);
            rtbPrivacy.Name = "rtbPrivacy";
            rtbPrivacy.Size = new Size(776, 378);
            rtbPrivacy.TabIndex = 0;
            rtbPrivacy.Text = "";
            rtbPrivacy.TextChanged += rtbPrivacy_TextChanged;
            // 
            // Close_btn
            // 
            Close_btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Close_btn.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point);
            Close_btn.Location = new Point(695, 410);
            Close_btn.Name = "Close_btn";
            Close_btn.Size = new Size(93, 28);
            Close_btn.TabIndex = 2;
            Close_btn.Text = "Close";
            Close_btn.UseVisualStyleBackColor = true;
            Close_btn.Click += Close_btn_Click;
            // 
            // PrivacyNotes
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = SystemColors.ButtonHighlight;
            ClientSize = new Size(800, 450);
            Controls.Add(Close_btn);
            Controls.Add(rtbPrivacy);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "PrivacyNotes";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Cluo";
            ResumeLayout(false);
        }

        #endregion

        private RichTextBox rtbPrivacy;
        private Button Close_btn;
    }
}
