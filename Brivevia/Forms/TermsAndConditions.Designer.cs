namespace Brivevia.Forms
{
    partial class TermsAndConditions
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TermsAndConditions));
            rtbTerms = new System.Windows.Forms.RichTextBox();
            Close_btn = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // rtbTerms
            // 
            rtbTerms.Anchor = System.Windows.Forms.AnchorStyles.Top;
            rtbTerms.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            rtbTerms.Location = new System.Drawing.Point(12, 12);
            rtbTerms.Name = "rtbTerms";
            rtbTerms.ReadOnly = true;
            rtbTerms.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            rtbTerms.Size = new System.Drawing.Size(629, 374);
            rtbTerms.TabIndex = 0;
            rtbTerms.Text = "";
            // 
            // Close_btn
            // 
            Close_btn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Close_btn.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            Close_btn.Location = new System.Drawing.Point(545, 403);
            Close_btn.Name = "Close_btn";
            Close_btn.Size = new System.Drawing.Size(93, 28);
            Close_btn.TabIndex = 1;
            Close_btn.Text = "Close";
            Close_btn.UseVisualStyleBackColor = true;
            Close_btn.Click += new System.EventHandler(Close_btn_Click);
            // 
            // TermsAndConditions
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = System.Drawing.SystemColors.ButtonHighlight;
            ClientSize = new System.Drawing.Size(659, 450);
            Controls.Add(Close_btn);
            Controls.Add(rtbTerms);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "TermsAndConditions";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Cluo";
            Load += new System.EventHandler(TermsAndConditions_Load);
            ResumeLayout(false);
        }

        private System.Windows.Forms.RichTextBox rtbTerms;
        private System.Windows.Forms.Button Close_btn;
    }
}
