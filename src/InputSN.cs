using System;
using System.Drawing;
using System.Windows.Forms;

namespace COM_A
{
    /// <summary>
    /// Counter dialog: type 1 upper-case letters, 2 lower-case letters, 3 "SEQ 000-999", 4 "SEQ
    /// 0-999", with the first and last value. Letters are returned as their character codes.
    /// </summary>
    public class InputSN : Form
    {
        public Button btnInsert;
        private ComboBox cmbType;
        private TextBox tbStart;
        private TextBox tbEnd;

        public short SNType;
        public short StartSn;
        public short EndSn;

        public InputSN()
        {
            Label lblType = new Label();
            lblType.Text = "Тип счётчика";
            lblType.Location = new Point(12, 15);
            lblType.AutoSize = true;
            cmbType = new ComboBox();
            cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbType.Items.AddRange(new object[] { "Заглавные буквы", "Строчные буквы", "SEQ 000-999", "SEQ 0-999" });
            // Index 3 is "SEQ 0-999", so the defaults 1 and 10 pass.
            cmbType.SelectedIndex = 3;
            cmbType.Location = new Point(120, 12);
            cmbType.Width = 160;

            Label lblStart = new Label();
            lblStart.Text = "Начало";
            lblStart.Location = new Point(12, 48);
            lblStart.AutoSize = true;
            tbStart = new TextBox();
            tbStart.Text = "1";
            tbStart.Location = new Point(120, 45);
            tbStart.Width = 60;

            Label lblEnd = new Label();
            lblEnd.Text = "Конец";
            lblEnd.Location = new Point(12, 81);
            lblEnd.AutoSize = true;
            tbEnd = new TextBox();
            tbEnd.Text = "10";
            tbEnd.Location = new Point(120, 78);
            tbEnd.Width = 60;

            btnInsert = new Button();
            btnInsert.Text = "Вставить счётчик";
            btnInsert.Location = new Point(12, 115);
            btnInsert.Size = new Size(150, 28);
            btnInsert.Click += new EventHandler(btnInsert_Click);
            Button btnCancel = new Button();
            btnCancel.Text = "Отмена";
            btnCancel.Location = new Point(180, 115);
            btnCancel.Size = new Size(100, 28);
            btnCancel.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { lblType, cmbType, lblStart, tbStart, lblEnd, tbEnd, btnInsert, btnCancel });
            AcceptButton = btnInsert;
            CancelButton = btnCancel;
            ClientSize = new Size(295, 155);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Text = "Счётчик";
        }

        private void btnInsert_Click(object sender, EventArgs e)
        {
            short start, end;
            // Both ends are checked against the type selected now. On failure the dialog stays
            // open for another try, e.g. "D" to "B" (68 > 66).
            if (!GetValue(tbStart.Text, out start) || !GetValue(tbEnd.Text, out end) || start > end)
            {
                MessageBox.Show("Неверное начальное или конечное значение счётчика!");
                return;
            }
            // The type is the combo index plus one, so the item order above fixes the numbers 1-4.
            SNType = (short)(cmbType.SelectedIndex + 1);
            StartSn = start;
            EndSn = end;
            DialogResult = DialogResult.OK;
        }

        // A letter counter takes one letter of its case, a number counter 0-999.
        private bool GetValue(string text, out short value)
        {
            value = 0;
            text = text.Trim();
            if (cmbType.SelectedIndex == 0 || cmbType.SelectedIndex == 1)
            {
                char first = cmbType.SelectedIndex == 0 ? 'A' : 'a';
                // Each case spans 26 letters, so first + 25 is 'Z' or 'z'. A digit, two letters or
                // the other case is refused.
                if (text.Length != 1 || text[0] < first || text[0] > first + 25)
                    return false;
                // The code is returned, not the letter. "B" gives 66, so start and end compare in
                // alphabet order.
                value = (short)text[0];
                return true;
            }
            // Negatives parse and are then refused, and "007" reads as 7 for both number types.
            return short.TryParse(text, out value) && value >= 0 && value <= 999;
        }
    }
}
