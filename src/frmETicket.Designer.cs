namespace ETR
{
    partial class frmETicket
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnGenerateETR = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.Label();
            this.dgTicketDetails = new System.Windows.Forms.DataGridView();
            this.Select = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgTicketDetails)).BeginInit();
            this.SuspendLayout();
            // 
            // btnGenerateETR
            // 
            this.btnGenerateETR.Location = new System.Drawing.Point(221, 163);
            this.btnGenerateETR.Name = "btnGenerateETR";
            this.btnGenerateETR.Size = new System.Drawing.Size(90, 23);
            this.btnGenerateETR.TabIndex = 0;
            this.btnGenerateETR.Text = "Generate ETR";
            this.btnGenerateETR.UseVisualStyleBackColor = true;
            this.btnGenerateETR.Click += new System.EventHandler(this.btnGenerateETR_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(317, 163);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.Font = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(376, 17);
            this.lblMessage.TabIndex = 9;
            this.lblMessage.Text = "Select the eticket(s) to Generate the ETR.";
            // 
            // dgTicketDetails
            // 
            this.dgTicketDetails.AllowUserToAddRows = false;
            this.dgTicketDetails.AllowUserToDeleteRows = false;
            this.dgTicketDetails.AllowUserToResizeColumns = false;
            this.dgTicketDetails.AllowUserToResizeRows = false;
            this.dgTicketDetails.BackgroundColor = System.Drawing.SystemColors.ButtonFace;
            this.dgTicketDetails.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgTicketDetails.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgTicketDetails.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgTicketDetails.ColumnHeadersVisible = false;
            this.dgTicketDetails.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Select});
            this.dgTicketDetails.GridColor = System.Drawing.SystemColors.ButtonFace;
            this.dgTicketDetails.Location = new System.Drawing.Point(16, 40);
            this.dgTicketDetails.Name = "dgTicketDetails";
            this.dgTicketDetails.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgTicketDetails.RowHeadersVisible = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.ButtonFace;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.ButtonFace;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            this.dgTicketDetails.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dgTicketDetails.Size = new System.Drawing.Size(376, 117);
            this.dgTicketDetails.TabIndex = 10;
            this.dgTicketDetails.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgTicketDetails_CellContentDoubleClick);
            this.dgTicketDetails.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgTicketDetails_CellContentClick);
            // 
            // Select
            // 
            this.Select.Frozen = true;
            this.Select.HeaderText = "Select";
            this.Select.Name = "Select";
            this.Select.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Select.Width = 25;
            // 
            // frmETicket
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(400, 193);
            this.Controls.Add(this.dgTicketDetails);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnGenerateETR);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmETicket";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Electronic Ticket Reciept";
            this.Load += new System.EventHandler(this.frmETicket_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgTicketDetails)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnGenerateETR;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.DataGridView dgTicketDetails;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Select;
    }
}
