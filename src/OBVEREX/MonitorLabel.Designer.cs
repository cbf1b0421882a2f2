namespace OBVEREX {
    partial class MonitorLabel {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if (disposing && (bitmap != null)) {
                g.Dispose();
                bitmap.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.lbTitle = new System.Windows.Forms.Label();
            this.lbValue = new System.Windows.Forms.Label();
            this.picIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = true;
            this.lbTitle.Font = new System.Drawing.Font("Noto Sans", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this.lbTitle.Location = new System.Drawing.Point(54, 34);
            this.lbTitle.Margin = new System.Windows.Forms.Padding(0);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(52, 15);
            this.lbTitle.TabIndex = 18;
            this.lbTitle.Text = "Temp #1";
            // 
            // lbValue
            // 
            this.lbValue.AutoSize = true;
            this.lbValue.Font = new System.Drawing.Font("Noto Sans", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbValue.ForeColor = System.Drawing.Color.White;
            this.lbValue.Location = new System.Drawing.Point(52, 12);
            this.lbValue.Margin = new System.Windows.Forms.Padding(0);
            this.lbValue.Name = "lbValue";
            this.lbValue.Size = new System.Drawing.Size(72, 22);
            this.lbValue.TabIndex = 17;
            this.lbValue.Text = "998.8 °C";
            // 
            // picIcon
            // 
            this.picIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picIcon.Image = global::MonitorLabel.Properties.Resources.icon_elect;
            this.picIcon.Location = new System.Drawing.Point(11, 15);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(31, 31);
            this.picIcon.TabIndex = 16;
            this.picIcon.TabStop = false;
            // 
            // MonitorLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(56)))), ((int)(((byte)(70)))));
            this.Controls.Add(this.lbTitle);
            this.Controls.Add(this.lbValue);
            this.Controls.Add(this.picIcon);
            this.Name = "MonitorLabel";
            this.Size = new System.Drawing.Size(144, 60);
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbTitle;
        private System.Windows.Forms.Label lbValue;
        private System.Windows.Forms.PictureBox picIcon;
    }
}
