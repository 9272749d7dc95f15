/*
 * Hosts a time-attendance terminal's ActiveX control inside a form so the control has a window to
 * raise its events through, and relays each event to the connector passed to the constructor.
 * InitializeComponent builds the control and a timer, then subscribes one private handler per
 * event. Each handler passes the sender and event arguments on unchanged to the matching
 * CtrlBioComm_ method of that connector. The connector reaches the control through
 * ZkIClockBioDevice and sets the timer period through SetTimerInterval. The connector must be
 * supplied before the form is built, since every relaying handler dereferences it.
 */
using System;
using System.Windows.Forms;
using Axzkemkeeper;


namespace ZkIClockConnectorForm
{
    public class ZkIclockConnectorFormObj : Form
    {
        /// <summary>
        /// Connector that receives every relayed event. It is set once in the constructor and never
        /// replaced, so a null argument makes each relayed event throw a NullReferenceException.
        /// </summary>
        private ZkIClockConnectorForm _ZkIclockDevice = null;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timerZkIclock;
        private Axzkemkeeper.AxCZKEM _zkIClockBioDevice;
         /// <summary>
         /// Stores the connector before InitializeComponent runs, so the field is already set by
         /// the time the event handlers are wired to the control.
         /// </summary>
         public ZkIclockConnectorFormObj(ZkIClockConnectorForm ZkIclockDevice)
        {
            _ZkIclockDevice = ZkIclockDevice;
            InitializeComponent();
        }

        /// <summary>
        /// Exposes the control itself, so the connector calls the device's own methods on it
        /// directly rather than through this form.
        /// </summary>
        public AxCZKEM ZkIClockBioDevice { get { return _zkIClockBioDevice; } }

        /// <summary>
        /// Each relaying handler below forwards sender and arguments untouched, leaving the
        /// connector to decide what the event data means.
        /// </summary>
        private void _zkIClockBioDevice_OnAttTransactionEx(object sender, _IZKEMEvents_OnAttTransactionExEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnAttTransactionEx(sender, e);
        }

        private void _zkIClockBioDevice_OnAlarm(object sender, _IZKEMEvents_OnAlarmEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnAlarm(sender, e);
        }

        private void _zkIClockBioDevice_OnConnected(object sender, EventArgs e)
        {
            _ZkIclockDevice.CtrlBioComm_OnConnected(sender, e);
        }

        private void _zkIClockBioDevice_OnDeleteTemplate(object sender, _IZKEMEvents_OnDeleteTemplateEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnDeleteTemplate(sender, e);
        }

        private void _zkIClockBioDevice_OnDisConnected(object sender, EventArgs e)
        {
            _ZkIclockDevice.CtrlBioComm_OnDisConnected(sender, e);
        }

        private void _zkIClockBioDevice_OnDoor(object sender, _IZKEMEvents_OnDoorEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnDoor(sender, e);
        }

        private void _zkIClockBioDevice_OnEMData(object sender, _IZKEMEvents_OnEMDataEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnEMData(sender, e);
        }

        private void _zkIClockBioDevice_OnEmptyCard(object sender, _IZKEMEvents_OnEmptyCardEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnEmptyCard(sender, e);
        }

        private void _zkIClockBioDevice_OnEnrollFinger(object sender, _IZKEMEvents_OnEnrollFingerEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnEnrollFinger(sender, e);
        }

        private void _zkIClockBioDevice_OnFinger(object sender, EventArgs e)
        {
            _ZkIclockDevice.CtrlBioComm_OnFinger(sender, e);
        }

        private void _zkIClockBioDevice_OnFingerFeature(object sender, _IZKEMEvents_OnFingerFeatureEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnFingerFeature(sender,e);
        }

        private void _zkIClockBioDevice_OnHIDNum(object sender, _IZKEMEvents_OnHIDNumEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnHIDNum(sender, e);
        }

        private void _zkIClockBioDevice_OnKeyPress(object sender, _IZKEMEvents_OnKeyPressEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnKeyPress(sender, e);
        }

        private void _zkIClockBioDevice_OnNewUser(object sender, _IZKEMEvents_OnNewUserEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnNewUser(sender, e);
        }

        private void _zkIClockBioDevice_OnVerify(object sender, _IZKEMEvents_OnVerifyEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnVerify(sender, e);
        }

        private void _zkIClockBioDevice_OnWriteCard(object sender, _IZKEMEvents_OnWriteCardEvent e)
        {
            _ZkIclockDevice.CtrlBioComm_OnWriteCard(sender, e);
        }

        /// <summary>
        /// The interval is in milliseconds and replaces the 1500 set in InitializeComponent. The
        /// Windows Forms timer rejects values below 1 with an ArgumentOutOfRangeException.
        /// </summary>
        public void SetTimerInterval(int interval)
        {
            timerZkIclock.Interval = interval;
        }

        public void EnableTimer()
        {
        }

        public void DisableTimer()
        {
        }

        private void timerZkIclock_Tick(object sender, EventArgs e)
        {

        }

        private void _zkIClockBioDevice_OnEnrollFingerEx(object sender, _IZKEMEvents_OnEnrollFingerExEvent e)
        {

        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer was created inside components, so disposing the container disposes it
                // too. The control is disposed by base.Dispose as a child in Controls.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZkIclockConnectorFormObj));
            this.timerZkIclock = new System.Windows.Forms.Timer(this.components);
            this._zkIClockBioDevice = new Axzkemkeeper.AxCZKEM();
            ((System.ComponentModel.ISupportInitialize)(this._zkIClockBioDevice)).BeginInit();
            this.SuspendLayout();
            // 
            // timerZkIclock
            // 
            this.timerZkIclock.Interval = 1500;
            this.timerZkIclock.Tick += new System.EventHandler(this.timerZkIclock_Tick);
            // 
            // _zkIClockBioDevice
            // 
            this._zkIClockBioDevice.Enabled = true;
            this._zkIClockBioDevice.Location = new System.Drawing.Point(12, 12);
            this._zkIClockBioDevice.Name = "_zkIClockBioDevice";
            this._zkIClockBioDevice.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_zkIClockBioDevice.OcxState")));
            this._zkIClockBioDevice.Size = new System.Drawing.Size(192, 192);
            this._zkIClockBioDevice.TabIndex = 0;
            this._zkIClockBioDevice.OnHIDNum += new Axzkemkeeper._IZKEMEvents_OnHIDNumEventHandler(this._zkIClockBioDevice_OnHIDNum);
            this._zkIClockBioDevice.OnWriteCard += new Axzkemkeeper._IZKEMEvents_OnWriteCardEventHandler(this._zkIClockBioDevice_OnWriteCard);
            this._zkIClockBioDevice.OnEmptyCard += new Axzkemkeeper._IZKEMEvents_OnEmptyCardEventHandler(this._zkIClockBioDevice_OnEmptyCard);
            this._zkIClockBioDevice.OnDeleteTemplate += new Axzkemkeeper._IZKEMEvents_OnDeleteTemplateEventHandler(this._zkIClockBioDevice_OnDeleteTemplate);
            this._zkIClockBioDevice.OnFinger += new System.EventHandler(this._zkIClockBioDevice_OnFinger);
            this._zkIClockBioDevice.OnEMData += new Axzkemkeeper._IZKEMEvents_OnEMDataEventHandler(this._zkIClockBioDevice_OnEMData);
            this._zkIClockBioDevice.OnDoor += new Axzkemkeeper._IZKEMEvents_OnDoorEventHandler(this._zkIClockBioDevice_OnDoor);
            this._zkIClockBioDevice.OnKeyPress += new Axzkemkeeper._IZKEMEvents_OnKeyPressEventHandler(this._zkIClockBioDevice_OnKeyPress);
            this._zkIClockBioDevice.OnNewUser += new Axzkemkeeper._IZKEMEvents_OnNewUserEventHandler(this._zkIClockBioDevice_OnNewUser);
            this._zkIClockBioDevice.OnAlarm += new Axzkemkeeper._IZKEMEvents_OnAlarmEventHandler(this._zkIClockBioDevice_OnAlarm);
            this._zkIClockBioDevice.OnConnected += new System.EventHandler(this._zkIClockBioDevice_OnConnected);
            this._zkIClockBioDevice.OnEnrollFingerEx += new Axzkemkeeper._IZKEMEvents_OnEnrollFingerExEventHandler(this._zkIClockBioDevice_OnEnrollFingerEx);
            this._zkIClockBioDevice.OnDisConnected += new System.EventHandler(this._zkIClockBioDevice_OnDisConnected);
            this._zkIClockBioDevice.OnVerify += new Axzkemkeeper._IZKEMEvents_OnVerifyEventHandler(this._zkIClockBioDevice_OnVerify);
            this._zkIClockBioDevice.OnAttTransactionEx += new Axzkemkeeper._IZKEMEvents_OnAttTransactionExEventHandler(this._zkIClockBioDevice_OnAttTransactionEx);
            this._zkIClockBioDevice.OnEnrollFinger += new Axzkemkeeper._IZKEMEvents_OnEnrollFingerEventHandler(this._zkIClockBioDevice_OnEnrollFinger);
            this._zkIClockBioDevice.OnFingerFeature += new Axzkemkeeper._IZKEMEvents_OnFingerFeatureEventHandler(this._zkIClockBioDevice_OnFingerFeature);
            // 
            // ZkIclockConnectorFormObj
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this._zkIClockBioDevice);
            this.Name = "ZkIclockConnectorFormObj";
            this.Text = "ZkIclockConnectorFormObj";
            ((System.ComponentModel.ISupportInitialize)(this._zkIClockBioDevice)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion Windows Form Designer generated code
    }
}
