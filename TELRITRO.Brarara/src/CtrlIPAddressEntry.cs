/*
 * Lets the user type an IPv4 value into four decimal boxes, one octet each. Setup marks the
 * control as an address, a subnet mask or a gateway. The Address property packs the box texts into
 * a 32-bit value, with the first box as the high byte, and unpacks a value back into the boxes.
 * While the user types, a shared key handler lets only digits and backspace through and uses the
 * dot to jump to the next box. When a box loses focus, a handler clamps its number to the range
 * allowed for that type and position, and ValidateAddress checks a mask against a given address.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Media;
using BusinessObjects;
using System.Globalization;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// Four text boxes hold one octet each, with txtOctet0 as the most significant. Each box's Tag
    /// is its index in _AddressTextBox.
    /// </summary>
    public class CtrlIPAddressEntry : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox txtOctet3;
        private TextBox txtOctet0;
        private TextBox txtOctet1;
        private TextBox txtOctet2;
        private Label lblDot2;
        private Label lblDot1;
        private Label lblDot0;

        /// <summary>
        /// Selects which rules the leave handler and ValidateAddress apply.
        /// </summary>
        public enum Type
        {
            IPAddress,
            SubNetMask,
            Gateway
        }

        // Properties
        private uint _Address = 0;
        /// <summary>
        /// Holds IPAddress, the enum's first member, until Setup assigns a type.
        /// </summary>
        private Type _AddressType;
        private bool _IsAddressValid = false;
        /// <summary>
        /// Filled in the constructor in Tag order, so a box's Tag, converted to an integer, indexes
        /// its own entry here.
        /// </summary>
        private TextBox[] _AddressTextBox;

        public uint Address
        {
            // Reads the boxes on every call, not the stored field, so digits typed since the last
            // set are included.
            get
            {
                uint Octet0 = (txtOctet0.Text == string.Empty ? 0 : uint.Parse(txtOctet0.Text, NumberFormatInfo.InvariantInfo));
                uint Octet1 = (txtOctet1.Text == string.Empty ? 0 : uint.Parse(txtOctet1.Text, NumberFormatInfo.InvariantInfo));
                uint Octet2 = (txtOctet2.Text == string.Empty ? 0 : uint.Parse(txtOctet2.Text, NumberFormatInfo.InvariantInfo));
                uint Octet3 = (txtOctet3.Text == string.Empty ? 0 : uint.Parse(txtOctet3.Text, NumberFormatInfo.InvariantInfo));

                // For boxes 192, 168, 1 and 10 this gives 0xC0A8010A.
                return (Octet0 << 24) + (Octet1 << 16) + (Octet2 << 8) + Octet3;
            }
            set
            {
                _Address = value;

                // Zero is shown as four empty boxes, so a blank entry reads back as 0.
                if (_Address == 0)
                {
                    txtOctet0.Text = string.Empty;
                    txtOctet1.Text = string.Empty;
                    txtOctet2.Text = string.Empty;
                    txtOctet3.Text = string.Empty;
                }
                else
                {
                    // Each shift moves one byte to the bottom and the 0xFF mask keeps only that
                    // byte, so 0x0A000001 shows as 10, 0, 0, 1.
                    txtOctet0.Text = Convert.ToString((_Address >> 24) & 0xFF);
                    txtOctet1.Text = Convert.ToString((_Address >> 16) & 0xFF);
                    txtOctet2.Text = Convert.ToString((_Address >> 8) & 0xFF);
                    txtOctet3.Text = Convert.ToString(_Address & 0xFF);
                }
            }
        }

        public CtrlIPAddressEntry()
        {
            //Must be initialized before Setup() is called
            InitializeComponent();
            // The order must match the Tag values "0" to "3" that the key and leave handlers use
            // as indexes.
            _AddressTextBox = new TextBox[4];
            // Runs after InitializeComponent, because the array entries are the boxes that call
            // creates.
            _AddressTextBox[0] = txtOctet0;
            _AddressTextBox[1] = txtOctet1;
            _AddressTextBox[2] = txtOctet2;
            _AddressTextBox[3] = txtOctet3;
        }

        /// <summary>
        /// Records the type that the leave handler and ValidateAddress branch on. It then blanks
        /// all four boxes, which reads back as Address 0.
        /// </summary>
        public void Setup(Type addressType, Control nextTabControl)
        {
            _AddressType = addressType;

            for (int i = 0; i < 4; i++)
            {
                _AddressTextBox[i].Text = string.Empty;
            }
        }

        /// <summary>
        /// Only the subnet mask type runs checks: this control's own value is the mask, and
        /// testIPAddress the address it applies to. Every other type returns true.
        /// </summary>
        public bool ValidateAddress(uint testIPAddress)
        {
            if (_AddressType == Type.SubNetMask)
            {
                // Reads the mask from the boxes through the Address getter.
                uint SubNetMask = this.Address;

                // Cannot have 128.0.0.0 or 255.255.255.255
                if (SubNetMask == 0x80000000 || SubNetMask == 0xFFFFFFFF)
                {
                    MessageBox.Show(Nano_Resources.Configurator_ENetError_InvalidSubNetValue);
                    txtOctet0.Focus();
                    return false;
                }

                // Subnet mask must be contiguous IPV4 0xFFFF0000 - note inversion gives 0x0000FFFF
                uint OnesCompliment = ~SubNetMask + 1;

                // Exactly one bit set
                uint bitCounter = OnesCompliment;
                int bitCount = 0;
                while (bitCounter != 0)
                {
                    if ((bitCounter & 1) != 0)
                    {
                        bitCount++;
                    }

                    bitCounter = bitCounter >> 1;
                }

                if (bitCount != 1)
                {
                    MessageBox.Show(Nano_Resources.Configurator_ENetrError_InvalidSubNetFormat);
                    txtOctet0.Focus();
                    return false;
                }

                // Cannot have 10.000 (where subnet is /16)
                if ((testIPAddress & SubNetMask) == 0)
                {
                    MessageBox.Show(Nano_Resources.Configurator_ENetrError_IPHostAllZero);
                    txtOctet0.Focus();
                    return false;
                }

                // Cannot have 10.0
                if ((testIPAddress & ~SubNetMask) == 0)
                {
                    MessageBox.Show(Nano_Resources.Configurator_ENetError_IPHostAllZeros);
                    txtOctet0.Focus();
                    return false;
                }

                // Cannot have 10.255
                if ((testIPAddress & ~SubNetMask) == ~SubNetMask)
                {
                    MessageBox.Show(Nano_Resources.Configurator_ENetError_IPHostAllOnes);
                    txtOctet0.Focus();
                    return false;
                }
            }

            return true;
        }

        private void txtIPOctet_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Tag holds the box index as a string, set in InitializeComponent.
            int index = Convert.ToInt32(((TextBox)sender).Tag);

            switch (e.KeyChar)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    {
                        // Leaving Handled false lets the text box insert the digit; MaxLength 3
                        // stops a fourth one.
                        e.Handled = false;
                        break;
                    }
                case '.':
                    {
                        e.Handled = true;
                        // The dot is never inserted. It moves focus to the next box only when the
                        // current box has text and is not the last one.
                        if (_AddressTextBox[index].Text.Length == 0) e.Handled = true;
                        else if (index < 3)
                            _AddressTextBox[index + 1].Focus();
                        break;
                    }
                // Backspace is let through so digits can be erased. Every other key besides digits
                // and dots is swallowed with a sound.
                case (char)8: //Backspace
                    {
                        e.Handled = false;
                        break; 
                    }

                default:
                    {
                        e.Handled = true;
                        SystemSounds.Asterisk.Play();
                        break;
                    }
            }
        }

        private void txtIPOctet_Leave(object sender, EventArgs e)
        {
            TextBox txt = _AddressTextBox[Convert.ToInt32(((TextBox)sender).Tag)];

            // The value is parsed as an int, so a typed number up to 999 can be reported in the
            // message before it is clamped.
            int Value = 0;
            // Key filtering and MaxLength 3 keep typed text to at most three digits. Empty text
            // counts as 0.
            if (txt.Text.Length > 0) Value = int.Parse(txt.Text, (NumberFormatInfo.InvariantInfo));

            // The first octet of an address or gateway is clamped to the range 1 to 223, and focus
            // returns to the box. A gateway's first octet may stay blank.
            if ((_AddressType == Type.IPAddress || _AddressType == Type.Gateway) && txt == _AddressTextBox[0])
            {
                // A blank gateway first box returns before the 1 to 223 range check, which would
                // otherwise read it as 0 and raise it to 1.
                if (_AddressType == Type.Gateway && txt.Text.Length == 0) return;

                // For example, 250 becomes 223 and 0 becomes 1. The message shows the typed value,
                // and focus goes back to the box for correction.
                if (Value > 223)
                {
                    txt.Text = "223";
                    MessageBox.Show(string.Format(Nano_Resources.Configurator_ENetError_InvalidFirstOctet, Value),
                                    Nano_Resources.MsgBox_ConfigureComModule, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    txt.Focus();
                }
                else if (Value < 1) // zero not allowed
                {
                    txt.Text = "1";
                    MessageBox.Show(string.Format(Nano_Resources.Configurator_ENetError_InvalidFirstOctet, Value),
                                    Nano_Resources.MsgBox_ConfigureComModule, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    txt.Focus();
                }
            }
            else
            { // SubNet, or a later octet
                // Subnet octets and all later octets are only capped at 255, so 0 is allowed.
                if (Value > 255)
                {
                    // For example, 300 becomes 255 and the message reports 300.
                    txt.Text = "255";
                    MessageBox.Show(string.Format(Nano_Resources.Configurator_ENetError_InvalidOctet, Value), Nano_Resources.MsgBox_ConfigureComModule, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    txt.Focus();
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container only on an explicit Dispose, then lets the base class
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion
        /// <summary>
        /// Places the four boxes 42 pixels apart with a dot label between each pair. Each box gets
        /// MaxLength 3, its Tag index and validation turned off, and all four are wired to the
        /// shared KeyPress and Leave handlers.
        /// </summary>
        private void InitializeComponent()
        {
                this.txtOctet3 = new System.Windows.Forms.TextBox();
                this.txtOctet0 = new System.Windows.Forms.TextBox();
                this.txtOctet1 = new System.Windows.Forms.TextBox();
                this.txtOctet2 = new System.Windows.Forms.TextBox();
                this.lblDot2 = new System.Windows.Forms.Label();
                this.lblDot1 = new System.Windows.Forms.Label();
                this.lblDot0 = new System.Windows.Forms.Label();
                this.SuspendLayout();
                // 
                // txtOctet3
                // 
                this.txtOctet3.CausesValidation = false;
                this.txtOctet3.Location = new System.Drawing.Point(127, 1);
                this.txtOctet3.MaxLength = 3;
                this.txtOctet3.Name = "txtOctet3";
                this.txtOctet3.Size = new System.Drawing.Size(27, 20);
                this.txtOctet3.TabIndex = 17;
                this.txtOctet3.Tag = "3";
                this.txtOctet3.WordWrap = false;
                this.txtOctet3.Leave += new System.EventHandler(this.txtIPOctet_Leave);
                this.txtOctet3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIPOctet_KeyPress);
                // 
                // txtOctet0
                // 
                this.txtOctet0.CausesValidation = false;
                this.txtOctet0.Location = new System.Drawing.Point(1, 1);
                this.txtOctet0.MaxLength = 3;
                this.txtOctet0.Name = "txtOctet0";
                this.txtOctet0.Size = new System.Drawing.Size(27, 20);
                this.txtOctet0.TabIndex = 14;
                this.txtOctet0.Tag = "0";
                this.txtOctet0.WordWrap = false;
                this.txtOctet0.Leave += new System.EventHandler(this.txtIPOctet_Leave);
                this.txtOctet0.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIPOctet_KeyPress);
                // 
                // txtOctet1
                // 
                this.txtOctet1.CausesValidation = false;
                this.txtOctet1.Location = new System.Drawing.Point(43, 1);
                this.txtOctet1.MaxLength = 3;
                this.txtOctet1.Name = "txtOctet1";
                this.txtOctet1.Size = new System.Drawing.Size(27, 20);
                this.txtOctet1.TabIndex = 15;
                this.txtOctet1.Tag = "1";
                this.txtOctet1.WordWrap = false;
                this.txtOctet1.Leave += new System.EventHandler(this.txtIPOctet_Leave);
                this.txtOctet1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIPOctet_KeyPress);
                // 
                // txtOctet2
                // 
                this.txtOctet2.CausesValidation = false;
                this.txtOctet2.Location = new System.Drawing.Point(85, 1);
                this.txtOctet2.MaxLength = 3;
                this.txtOctet2.Name = "txtOctet2";
                this.txtOctet2.Size = new System.Drawing.Size(27, 20);
                this.txtOctet2.TabIndex = 16;
                this.txtOctet2.Tag = "2";
                this.txtOctet2.WordWrap = false;
                this.txtOctet2.Leave += new System.EventHandler(this.txtIPOctet_Leave);
                this.txtOctet2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIPOctet_KeyPress);
                // 
                // lblDot2
                // 
                this.lblDot2.AutoSize = true;
                this.lblDot2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
                this.lblDot2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
                this.lblDot2.Location = new System.Drawing.Point(114, 5);
                this.lblDot2.Name = "lblDot2";
                this.lblDot2.Size = new System.Drawing.Size(11, 16);
                this.lblDot2.TabIndex = 20;
                this.lblDot2.Text = ".";
                // 
                // lblDot1
                // 
                this.lblDot1.AutoSize = true;
                this.lblDot1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
                this.lblDot1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
                this.lblDot1.Location = new System.Drawing.Point(72, 5);
                this.lblDot1.Name = "lblDot1";
                this.lblDot1.Size = new System.Drawing.Size(11, 16);
                this.lblDot1.TabIndex = 19;
                this.lblDot1.Text = ".";
                // 
                // lblDot0
                // 
                this.lblDot0.AutoSize = true;
                this.lblDot0.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
                this.lblDot0.ImeMode = System.Windows.Forms.ImeMode.NoControl;
                this.lblDot0.Location = new System.Drawing.Point(30, 5);
                this.lblDot0.Name = "lblDot0";
                this.lblDot0.Size = new System.Drawing.Size(11, 16);
                this.lblDot0.TabIndex = 18;
                this.lblDot0.Text = ".";
                // 
                // CtrlIPAddressEntry
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this.txtOctet3);
                this.Controls.Add(this.txtOctet0);
                this.Controls.Add(this.txtOctet1);
                this.Controls.Add(this.txtOctet2);
                this.Controls.Add(this.lblDot2);
                this.Controls.Add(this.lblDot1);
                this.Controls.Add(this.lblDot0);
                this.Name = "CtrlIPAddressEntry";
                this.Size = new System.Drawing.Size(157, 22);
                this.ResumeLayout(false);
                this.PerformLayout();

        }
    }
}
