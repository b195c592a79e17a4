/*
 * A small dialog for choosing the culture used to display dates. It lists the English names of all
 * specific cultures, sorted, with the current display culture preselected. OK maps the chosen name
 * back to a culture, stores it in the shared options object and saves the options file. Cancel
 * closes without changing anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Collections;

namespace FTPstats
{
    public class OptionsForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private ComboBox culturesBox;
        private Button OKbutton;
        private Button Cancelbutton;
        private ftpsOptions theOptions;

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
            this.label1 = new System.Windows.Forms.Label();
            this.culturesBox = new System.Windows.Forms.ComboBox();
            this.OKbutton = new System.Windows.Forms.Button();
            this.Cancelbutton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Date / Time format";
            // 
            // culturesBox
            // 
            this.culturesBox.FormattingEnabled = true;
            this.culturesBox.Location = new System.Drawing.Point(12, 25);
            this.culturesBox.Name = "culturesBox";
            this.culturesBox.Size = new System.Drawing.Size(156, 21);
            this.culturesBox.TabIndex = 1;
            // 
            // OKbutton
            // 
            this.OKbutton.Location = new System.Drawing.Point(12, 74);
            this.OKbutton.Name = "OKbutton";
            this.OKbutton.Size = new System.Drawing.Size(75, 23);
            this.OKbutton.TabIndex = 2;
            this.OKbutton.Text = "OK";
            this.OKbutton.UseVisualStyleBackColor = true;
            this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
            // 
            // Cancelbutton
            // 
            this.Cancelbutton.Location = new System.Drawing.Point(93, 74);
            this.Cancelbutton.Name = "Cancelbutton";
            this.Cancelbutton.Size = new System.Drawing.Size(75, 23);
            this.Cancelbutton.TabIndex = 3;
            this.Cancelbutton.Text = "Cancel";
            this.Cancelbutton.UseVisualStyleBackColor = true;
            this.Cancelbutton.Click += new System.EventHandler(this.Cancelbutton_Click);
            // 
            // OptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(181, 109);
            this.Controls.Add(this.Cancelbutton);
            this.Controls.Add(this.OKbutton);
            this.Controls.Add(this.culturesBox);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public OptionsForm(ftpsOptions origOptions)
        {
            InitializeComponent();

            this.theOptions = origOptions;

            // Sorting plain name strings makes the list alphabetical. Preselection works by
            // matching the stored culture's English name against these strings.
            ArrayList arl = new ArrayList();
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                arl.Add(ci.EnglishName);
            }
            arl.Sort();
            culturesBox.DataSource = arl;
            culturesBox.SelectedItem = theOptions.displayCulture.EnglishName;
        }

        private void Cancelbutton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OKbutton_Click(object sender, EventArgs e)
        {
            // The selected name is mapped back by scanning for the first culture with that English
            // name. If nothing is selected, the cast gives null, no culture matches, and the file
            // is still written with the old value.
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                if (ci.EnglishName == (culturesBox.SelectedItem as string))
                {
                    theOptions.displayCulture = new CultureInfo(ci.Name);
                    break;
                }
            }

            theOptions.writeOptions();
            this.Close();
        }
    }
}
