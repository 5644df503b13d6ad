namespace Cognex.Windows.Forms
{
	partial class SpeedEditor
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpeedEditor));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.numberUpDown1 = new CustomNumericUpDown();
			this.comboBox1 = new CustomComboBox();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numberUpDown1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			// Set here, not in the resources, which Mono cannot read for a TableLayoutPanel.
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50));
			this.tableLayoutPanel1.Controls.Add(this.numberUpDown1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.comboBox1, 1, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// numberUpDown1
			// 
			this.numberUpDown1.DecimalPlaces = 1;
			this.numberUpDown1.Increment = 1.0;
			resources.ApplyResources(this.numberUpDown1, "numberUpDown1");
			this.numberUpDown1.Maximum = 100.0;
			this.numberUpDown1.Minimum = 0.0;
			this.numberUpDown1.Name = "numberUpDown1";
			this.numberUpDown1.Value = 0.0;
			this.numberUpDown1.ValueChanged += new System.EventHandler(this.OnValueChanged);
			// 
			// comboBox1
			// 
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Items.AddRange(new object[] {
				resources.GetString("comboBox1.Items"),
				resources.GetString("comboBox1.Items1"),
				resources.GetString("comboBox1.Items2"),
				resources.GetString("comboBox1.Items3"),
				resources.GetString("comboBox1.Items4"),
				resources.GetString("comboBox1.Items5")});
			resources.ApplyResources(this.comboBox1, "comboBox1");
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.OnUnitsSelectedIndexChanged);
			// 
			// SpeedEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "SpeedEditor";
			this.tableLayoutPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numberUpDown1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private CustomNumericUpDown numberUpDown1;
		private CustomComboBox comboBox1;
	}
}
