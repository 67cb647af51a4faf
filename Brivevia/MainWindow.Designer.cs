namespace Brivevia
{
    partial class MainWindow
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
            serverList = new System.Windows.Forms.ListBox();
            Terms_btn = new System.Windows.Forms.Button();
            Privacy_btn = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // serverList
            // 
            serverList.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            serverList.Location = new System.Drawing.Point(12, 12);
            serverList.Name = "serverList";
            serverList.Size = new System.Drawing.Size(460, 304);
            serverList.TabIndex = 0;
            // 
            // Terms_btn
            // 
            Terms_btn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            Terms_btn.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            Terms_btn.Location = new System.Drawing.Point(12, 328);
            Terms_btn.Name = "Terms_btn";
            Terms_btn.Size = new System.Drawing.Size(200, 28);
            Terms_btn.TabIndex = 1;
            Terms_btn.Text = "Terms and Conditions";
            Terms_btn.UseVisualStyleBackColor = true;
            Terms_btn.Click += new System.EventHandler(Terms_btn_Click);
            // 
            // Privacy_btn
            // 
            Privacy_btn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Privacy_btn.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            Privacy_btn.Location = new System.Drawing.Point(272, 328);
            Privacy_btn.Name = "Privacy_btn";
            Privacy_btn.Size = new System.Drawing.Size(200, 28);
            Privacy_btn.TabIndex = 2;
            Privacy_btn.Text = "Privacy Notes";
            Privacy_btn.UseVisualStyleBackColor = true;
            Privacy_btn.Click += new System.EventHandler(Privacy_btn_Click);
            // 
            // MainWindow
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = System.Drawing.SystemColors.ButtonHighlight;
            ClientSize = new System.Drawing.Size(484, 368);
            Controls.Add(serverList);
            Controls.Add(Terms_btn);
            Controls.Add(Privacy_btn);
            Name = "MainWindow";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Cluo";
            ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox serverList;
        private System.Windows.Forms.Button Terms_btn;
        private System.Windows.Forms.Button Privacy_btn;
    }
}
