/*
 * Checks start and close of the main form. On load it must show the stored serial settings, one
 * empty row numbered 1 and the offline label. Closing must ask first, and when confirmed it must
 * store edited settings that a new form then shows.
 */
using System.Windows.Forms;
using Xunit;

namespace COM_A.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadShowsOneEmptyRowTheStoredSerialSettingsAndOffline()
        {
            // Values stored before the form is created are what the four serial combo boxes must
            // show.
            myConfing.SetValue("buadRate", "9600");
            myConfing.SetValue("Parity", "Even");
            myConfing.SetValue("dataBits", "7");
            myConfing.SetValue("stopBits", "Two");
            Form1 form = Ui.NewForm();
            try
            {
                DataGridView grid = Ui.Get<DataGridView>(form, "dataGridView1");
                Assert.Equal(1, Ui.Do(() => grid.Rows.Count));
                Assert.Equal("1", Ui.Do(() => grid.Rows[0].Cells[0].Value));
                Assert.Equal("", Ui.Do(() => grid.Rows[0].Cells[1].Value));
                Assert.Equal("9600", Ui.Do(() => Ui.Get<ComboBox>(form, "comboBox2").Text));
                Assert.Equal("Even", Ui.Do(() => Ui.Get<ComboBox>(form, "comboBox3").Text));
                Assert.Equal("7", Ui.Do(() => Ui.Get<ComboBox>(form, "comboBox4").Text));
                Assert.Equal("Two", Ui.Do(() => Ui.Get<ComboBox>(form, "comboBox5").Text));
                Assert.Equal("Оффлайн", Ui.Do(() => Ui.Get<Label>(form, "lblDisp").Text));
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void ClosingAsksFirstStoresTheSerialSettingsAndExits()
        {
            Form1 form = Ui.NewForm();
            Ui.Do(() => Ui.Get<ComboBox>(form, "comboBox2").Text = "19200");
            Ui.Do(() => Ui.Get<ComboBox>(form, "comboBox4").Text = "8");
            // No to the closing question keeps the form open and undisposed.
            Ui.Answers.Enqueue(DialogResult.No);
            Ui.Do(() => form.Close());
            Assert.Equal(new[] { "Программа сейчас используется" }, Ui.Messages);
            Assert.False(Ui.Do(() => form.IsDisposed));

            Ui.Answers.Enqueue(DialogResult.Yes);
            // Yes closes the form and exits, and the new form below must read back the baud rate
            // and data bits changed above.
            Ui.Do(() => form.Close());
            Assert.True(Ui.Exited());
            Assert.True(form.IsDisposed);

            form = Ui.NewForm();
            try
            {
                Assert.Equal("19200", Ui.Do(() => Ui.Get<ComboBox>(form, "comboBox2").Text));
                Assert.Equal("8", Ui.Do(() => Ui.Get<ComboBox>(form, "comboBox4").Text));
            }
            finally
            {
                Ui.Close(form);
            }
        }
    }
}
