/*
 * Connects the application's device layer to a network attendance and access terminal through the
 * zkemkeeper ActiveX control, implementing the DeviceConnection operations for connecting, reading
 * logs and users, and writing users, templates, time zones and work codes. Each operation calls
 * axCZKEM1 with the configured machine number and returns what the control reports. Most failures
 * go through one catch pattern that sets _lastError and _lastErrorString and raises
 * ErrorConnectingDevice, then returns false, null, -1 or an empty value. Device events arrive
 * through two handler sets, one with raw parameters and one with Axzkemkeeper event-argument
 * objects, and are turned into base-class notifications such as UserVerify and RFIDCardVerify. The
 * _isReleasingMoviments flag links ReleaseMovimentsOnBuffer to the transaction handlers, and bulk
 * reads of logs or users retry once by reconnecting if the first read fails.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using DeviceConnections;
using PushServer;
using AccessUtils;

namespace ZkIClockConnectorForm
{
    public partial class ZkIClockConnectorForm : DeviceConnection
    {
        /// <summary>
        /// Every device call in this class goes through this control. The constructor takes it from
        /// the helper form object, so it is set before any other member can use it.
        /// </summary>
        public Axzkemkeeper.AxCZKEM axCZKEM1;
        /// <summary>
        /// True only while ReleaseMovimentsOnBuffer drains the realtime log. While it is set, the
        /// attendance-transaction handlers return early and raise no UserVerify, so drained entries
        /// are not reported as new movements.
        /// </summary>
        private bool _isReleasingMoviments = false;
        /// <summary>
        /// Passes every setting to DeviceConnection unchanged, then fixes the device type values
        /// and the buffer timer. It builds the helper form object that owns the zkemkeeper control
        /// and keeps a reference to that control in axCZKEM1.
        /// </summary>
        public ZkIClockConnectorForm(String idDevice, String name, String location, Int32 password, String ip, Int32 port, Boolean enable, Int32 machineNumber, Boolean timeDevice, Boolean accessDevice, Boolean isAdms, PushServer.PushServer pushServer, String serialNumber, bool deleteMovimentsAfterImport, bool isIntegrated, bool needCardConversion, bool needSentTwoCards, int numberToAddTwoCards, bool useGroups, int addHoursInDaylightSavings, int deviceTimeZone, int valueAddInSummerTime, bool timeAndAccessMovementDefinedInDevice, bool exclusiveTaskDevice, int secondsToIgnoreMovementsFromIntegrationDevice, bool realTimeMovs)
            : base(idDevice, name, location, password, ip, port, enable, machineNumber, timeDevice, accessDevice, isAdms, pushServer, serialNumber, deleteMovimentsAfterImport, isIntegrated, needCardConversion, needSentTwoCards, numberToAddTwoCards, useGroups, addHoursInDaylightSavings, deviceTimeZone, valueAddInSummerTime, timeAndAccessMovementDefinedInDevice, exclusiveTaskDevice, secondsToIgnoreMovementsFromIntegrationDevice, realTimeMovs)
        {
            // The general device type and the time-tracking device type are both set to the push
            // long-poll kind, whatever the arguments say.
            _deviceType = DevicesType.PUSH_LONG_POLL_DEVICE;
            _timeTrackDeviceType = TimeTrackDevicesType.PUSH_LONG_POLL_DEVICE;
            // This value is both stored in the base field and handed to the form object's timer
            // two lines below, so changing it here changes both.
            _timerBufferInterval = 30000;
            // Starts with an empty table. RemoveIDFromHashTable in this class never touches it,
            // because that method fails straight away.
            this._kspIdDevRelations = new Hashtable();
            // The helper form receives this connection so it can reach its members. Its timer
            // interval must be set before the control is read from it.
            ZkIclockConnectorFormObj form = new ZkIclockConnectorFormObj(this);
            form.SetTimerInterval(_timerBufferInterval);
            // From here on, every method uses this same control instance. Replacing it later would
            // change the device that all calls and events refer to.
            axCZKEM1 = form.ZkIClockBioDevice;
        }

        // Check whether the device is reachable; drains realtime log if so.
        public bool CheckConnect()
        {
            // Returns true only when ReadRTLog succeeds. The method has no try block, so any
            // exception from the control reaches the caller; ReleaseMovimentsOnBuffer catches it.
            bool ret = false;
            if (axCZKEM1.ReadRTLog(_machineNumber))
            {
                // Calls GetRTLog repeatedly until it returns false, keeping nothing. This empties
                // the pending realtime queue rather than reading it.
                while (axCZKEM1.GetRTLog(_machineNumber)) { }
                ret = true;
            }

            return ret;
        }

        #region CZKEM events
        private void axCZKEM1_OnFinger()
        {
        }

        /// <summary>
        /// Raises UserNotVerify only for the user id -1, stamped with the PC clock because the
        /// event has no device time. Any other id raises nothing here.
        /// </summary>
        private void axCZKEM1_OnVerify(int iUserID)
        {
            if (iUserID == -1)
            {
                DateTime dtDate = DateTime.Now;
                UserNotVerify(this, new DeviceConnNotVerifyEventArgs(this._idDevice, this._name, this._ip, dtDate));
            }
        }

        private void axCZKEM1_OnAttTransactionEx(string sEnrollNumber, int iIsInValid, int iAttState, int iVerifyMethod, int iYear, int iMonth, int iDay, int iHour, int iMinute, int iSecond, int iWorkCode)
        {
            // Skips the whole event while ReleaseMovimentsOnBuffer is draining, so no UserVerify
            // is raised for these entries.
            if (_isReleasingMoviments)
                return;

            // The user id stays -1 when the enroll number is not an integer. For example, "A12"
            // makes Convert.ToInt32 throw, the empty catch swallows the exception, and -1 is
            // passed on.
            Int32 iUserId = -1;
            try
            {
                iUserId = Convert.ToInt32(sEnrollNumber);
            }
            catch
            {
            }

            // The device's own date fields are used with no daylight-saving shift, unlike
            // GetGeneralLogData. A field outside the valid range makes this constructor throw, and
            // nothing in this handler catches it.
            DateTime dtDate = new DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);

            // The work code is passed on as text, and the last three arguments are the fixed
            // values "-1", -1 and -1, the same as in the CtrlBioComm transaction handlers.
            UserVerify(this, new DeviceConnVerifyEventArgs(this._idDevice, this._name, this._ip, iUserId, iVerifyMethod, dtDate, iAttState, iWorkCode.ToString(), "-1", -1, -1));
        }

        /// <summary>
        /// Passes the fingerprint score straight through to FingerOnDevice, together with this
        /// device's id, name and address.
        /// </summary>
        private void axCZKEM1_OnFingerFeature(int iScore)
        {
            FingerOnDevice(this, new FingerEventArgs(this._idDevice, this._name, this._ip, iScore));
        }

        private void axCZKEM1_OnEnrollFingerEx(string sEnrollNumber, int iFingerIndex, int iActionResult, int iTemplateLength)
        {
            String dataResp = String.Empty;
            // Turns the action result into one of four fixed messages, one for each
            // ZKErrorResponse case. The numeric result is also passed on unchanged in the event
            // arguments.
            switch (iActionResult)
            {
                case (int)ZKErrorResponse.OK:
                    dataResp = "Impressão digital adicionada com sucesso!";
                    break;

                case (int)ZKErrorResponse.MISSING_PARAMETER:
                    dataResp = "Impressões digitais incoerentes!";
                    break;

                case (int)ZKErrorResponse.DUPLICATED_KEY:
                    dataResp = "Impressão digital repetida!";
                    break;

                case (int)ZKErrorResponse.CANCELED:
                    dataResp = "Operação cancelada no dispositivo.";
                    break;

                default:
                    // Any result that has no case of its own gets the raw number appended to the
                    // message, so the value can still be seen by whoever receives the event.
                    dataResp = "Impossível identificar resultado -- " + iActionResult.ToString();
                    break;
            }
            // Convert.ToInt32 is not wrapped in a try here, unlike in the transaction handlers, so
            // a non-numeric enroll number throws out of this handler.
            EnrollFingerDevice(this, new EnrollFingerEventArgs(_idDevice, _name, _ip, Convert.ToInt32(sEnrollNumber), iFingerIndex, iTemplateLength, dataResp, DateTime.Now, iActionResult, string.Empty));
        }

        private void axCZKEM1_OnDeleteTemplate(int iEnrollNumber, int iFingerIndex)
        {
        }

        private void axCZKEM1_OnNewUser(int iEnrollNumber)
        {
        }

        private void axCZKEM1_OnHIDNum(int iCardNumber)
        {
            // The unchecked cast keeps the bit pattern instead of throwing on negative values. For
            // example, -1 becomes 4294967295, and -2147483648 becomes 2147483648.
            RFIDCardVerify(this, new RFIDCardVerifyEventArgs(this._idDevice, this._name, this._ip, unchecked((UInt32)iCardNumber)));
        }

        private void axCZKEM1_OnAlarm(int iAlarmType, int iEnrollNumber, int iVerified)
        {
        }

        private void axCZKEM1_OnDoor(int iEventType)
        {
        }

        private void axCZKEM1_OnEmptyCard(int iActionResult)
        {
        }

        private void axCZKEM1_OnWriteCard(int iEnrollNumber, int iActionResult, int iLength)
        {
        }
        #endregion
        #region CtrlBioComm events

        public void CtrlBioComm_OnAlarm(object sender, Axzkemkeeper._IZKEMEvents_OnAlarmEvent e)
        {
        }

        /// <summary>
        /// Follows the same steps as the raw transaction handler, but reads every field from the
        /// event object. This event carries no work code, so "-1" is sent in its place.
        /// </summary>
        public void CtrlBioComm_OnAttTransaction(object sender, Axzkemkeeper._IZKEMEvents_OnAttTransactionEvent e)
        {
            // The same drain guard as the other transaction handlers: nothing is raised while
            // ReleaseMovimentsOnBuffer is running.
            if (_isReleasingMoviments)
                return;

            Int32 iUserId = -1;
            try
            {
                // The enroll number is parsed the same way as in the other handlers, and anything
                // that fails to convert leaves iUserId at -1.
                iUserId = Convert.ToInt32(e.enrollNumber);
            }
            catch
            {
            }

            DateTime dtDate = new DateTime(e.year, e.month, e.day, e.hour, e.minute, e.second);

            UserVerify(this, new DeviceConnVerifyEventArgs(this._idDevice, this._name, this._ip, iUserId, e.verifyMethod, dtDate, e.attState, "-1", "-1", -1, -1));
        }

        /// <summary>
        /// Differs from CtrlBioComm_OnAttTransaction only in sending the event's work code,
        /// converted to text, instead of "-1".
        /// </summary>
        public void CtrlBioComm_OnAttTransactionEx(object sender, Axzkemkeeper._IZKEMEvents_OnAttTransactionExEvent e)
        {
            if (_isReleasingMoviments)
                return;

            Int32 iUserId = -1;
            try
            {
                iUserId = Convert.ToInt32(e.enrollNumber);
            }
            catch
            {
            }

            DateTime dtDate = new DateTime(e.year, e.month, e.day, e.hour, e.minute, e.second);

            // The argument order matches the raw-parameter handler, so both paths produce the same
            // DeviceConnVerifyEventArgs layout for the same event.
            UserVerify(this, new DeviceConnVerifyEventArgs(this._idDevice, this._name, this._ip, iUserId, e.verifyMethod, dtDate, e.attState, e.workCode.ToString(), "-1", -1, -1));
        }

        /// <summary>
        /// Sets _connected before calling ConnectedDevice, so a listener that reads the connection
        /// state inside the notification already sees true.
        /// </summary>
        public void CtrlBioComm_OnConnected(object sender, EventArgs e)
        {
            this._connected = true;
            this.ConnectedDevice(sender, this._idDevice);
        }

        public void CtrlBioComm_OnDeleteTemplate(object sender, Axzkemkeeper._IZKEMEvents_OnDeleteTemplateEvent e)
        {
        }

        /// <summary>
        /// Mirrors CtrlBioComm_OnConnected: the flag is cleared first, then DisconnectedDevice is
        /// called with the sender and this device's id.
        /// </summary>
        public void CtrlBioComm_OnDisConnected(object sender, EventArgs e)
        {
            this._connected = false;
            this.DisconnectedDevice(sender, this._idDevice);
        }

        public void CtrlBioComm_OnDoor(object sender, Axzkemkeeper._IZKEMEvents_OnDoorEvent e)
        {
        }

        public void CtrlBioComm_OnEMData(object sender, Axzkemkeeper._IZKEMEvents_OnEMDataEvent e)
        {
        }

        public void CtrlBioComm_OnEmptyCard(object sender, Axzkemkeeper._IZKEMEvents_OnEmptyCardEvent e)
        {
        }

        /// <summary>
        /// Uses the same message mapping as axCZKEM1_OnEnrollFingerEx. The enroll number already
        /// arrives as an int here, so no conversion is needed before building the arguments.
        /// </summary>
        public void CtrlBioComm_OnEnrollFinger(object sender, Axzkemkeeper._IZKEMEvents_OnEnrollFingerEvent e)
        {
            String dataResp = String.Empty;
            switch (e.actionResult)
            {
                case (int)ZKErrorResponse.OK:
                    dataResp = "Impressão digital adicionada com sucesso!";
                    break;

                case (int)ZKErrorResponse.MISSING_PARAMETER:
                    dataResp = "Impressões digitais incoerentes!";
                    break;

                case (int)ZKErrorResponse.DUPLICATED_KEY:
                    dataResp = "Impressão digital repetida!";
                    break;

                case (int)ZKErrorResponse.CANCELED:
                    dataResp = "Operação cancelada no dispositivo.";
                    break;

                default:
                    dataResp = "Impossível identificar resultado -- " + e.actionResult.ToString();
                    break;
            }
            EnrollFingerDevice(this, new EnrollFingerEventArgs(_idDevice, _name, _ip, e.enrollNumber, e.fingerIndex, e.templateLength, dataResp, DateTime.Now, e.actionResult, string.Empty));
        }

        public void CtrlBioComm_OnFinger(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnFingerFeature(object sender, Axzkemkeeper._IZKEMEvents_OnFingerFeatureEvent e)
        {
            FingerOnDevice(this, new FingerEventArgs(this._idDevice, this._name, this._ip, e.score));
        }

        /// <summary>
        /// Uses the same unchecked conversion of the card number to UInt32 as the raw-parameter
        /// card handler, so negative values wrap in the same way.
        /// </summary>
        public void CtrlBioComm_OnHIDNum(object sender, Axzkemkeeper._IZKEMEvents_OnHIDNumEvent e)
        {
            RFIDCardVerify(this, new RFIDCardVerifyEventArgs(this._idDevice, this._name, this._ip, unchecked((UInt32)e.cardNumber)));
        }

        public void CtrlBioComm_OnKeyPress(object sender, Axzkemkeeper._IZKEMEvents_OnKeyPressEvent e)
        {
        }

        public void CtrlBioComm_OnNewUser(object sender, Axzkemkeeper._IZKEMEvents_OnNewUserEvent e)
        {
        }

        /// <summary>
        /// As with the raw OnVerify handler, only user id -1 produces a UserNotVerify notification,
        /// stamped with the local PC time.
        /// </summary>
        public void CtrlBioComm_OnVerify(object sender, Axzkemkeeper._IZKEMEvents_OnVerifyEvent e)
        {
            if (e.userID == -1)
            {
                DateTime dtDate = DateTime.Now;
                UserNotVerify(this, new DeviceConnNotVerifyEventArgs(this._idDevice, this._name, this._ip, dtDate));
            }
        }

        public void CtrlBioComm_OnWriteCard(object sender, Axzkemkeeper._IZKEMEvents_OnWriteCardEvent e)
        {
        }
        #endregion

        /// <summary>
        /// Unlike CheckConnect, this only calls ReadRTLog and does not drain the realtime queue.
        /// Any exception is swallowed and reported as false, with no error recorded.
        /// </summary>
        public override bool CheckConnection()
        {
            bool retorno = false;
            try
            {
                if (axCZKEM1.ReadRTLog(_machineNumber))
                {
                    retorno = true;
                }
            }
            catch (Exception ex) { }
            return retorno;
        }

        #region Connection Device
        /// <summary>
        /// Connects over the network. On success it drains the realtime buffer, marks the
        /// connection as open and calls StartRealTimeReads. Thrown exceptions are recorded and
        /// reported through ErrorConnectingDevice.
        /// </summary>
        public override bool ConnectEthernet()
        {
            // This initial value is only overwritten by GetLastError when Connect_Net fails.
            Int32 iError = -1000000;
            try
            {
                // A password of 0 means none is sent. Any other value must be set before
                // Connect_Net, because it is used during the connection itself.
                if (this._password != 0)
                {
                    axCZKEM1.SetCommPassword(this._password);
                }

                // A false result is not treated as an exception: the method fills iError and
                // returns false without raising ErrorConnectingDevice.
                bool result = axCZKEM1.Connect_Net(_ip, this._port);
                if (!result)
                {
                    axCZKEM1.GetLastError(ref iError);
                }
                else
                {
                    // The drain runs before _connected is set. Events for old movements that the
                    // control raises during the drain are skipped by the handlers because of the
                    // flag that ReleaseMovimentsOnBuffer sets.
                    ReleaseMovimentsOnBuffer();
                    this._connected = true;
                    StartRealTimeReads();
                }

                return result;
            }
            catch (Exception e)
            {
                // Only exceptions reach this block. The error kind is recorded before the text is
                // built, because GetStringFromLastError is called right after it is set.
                this._lastError = DeviceConnection.LastError.CONNECTETHERNET;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// The throw sends control straight into the catch, so this method always records
        /// CONNECTCOM, raises ErrorConnectingDevice and returns false.
        /// </summary>
        public override bool ConnectCOM()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Clears _connected only after Disconnect on the control returns normally. If the control
        /// throws, the flag keeps its previous value and the error event is raised instead.
        /// </summary>
        public override bool Disconnect()
        {
            try
            {
                axCZKEM1.Disconnect();
                this._connected = false;
                StopRealTimeReads();
                return true;
            }
            catch (Exception e)
            {
                this._lastError = DeviceConnection.LastError.DISCONNECT;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Passes the flag to the control unchanged. PerformSetUserInfo and PerformSetEnrollData
        /// turn the device off and back on around their writes in the same way.
        /// </summary>
        public override bool EnableDevice(bool enable)
        {
            try
            {
                return axCZKEM1.EnableDevice(_machineNumber, enable);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ENABLEDEVICE;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Asks the control to restart this machine and returns its result. Exceptions are turned
        /// into a RESTART error and an ErrorConnectingDevice event.
        /// </summary>
        public override bool Restart()
        {
            try
            {
                return axCZKEM1.RestartDevice(_machineNumber);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.RESTART;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        public override bool ClearAdministrators()
        {
            try
            {
                return axCZKEM1.ClearAdministrators(_machineNumber);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CLEARADMINISTRATORS;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// With byPeriod set, only logs between the two dates are deleted, both sent as
        /// invariant-culture strings in the pattern "yyyy-MM-dd HH:mm:ss"; otherwise the whole
        /// attendance log is cleared.
        /// </summary>
        public override bool ClearLog(bool byPeriod, DateTime startDate, DateTime endDate)
        {
            try
            {
                // Using InvariantCulture keeps the digits and separators in the fixed pattern no
                // matter what culture the PC runs under.
                if (byPeriod)
                    return axCZKEM1.DeleteAttlogBetweenTheDate(_machineNumber, startDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), endDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                return axCZKEM1.ClearGLog(_machineNumber);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CLEARLOG;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Calls ClearKeeperData for this machine number and returns its result, with the
        /// CLEARALLDATA error recorded on an exception.
        /// </summary>
        public override bool ClearAllData()
        {
            try
            {
                return axCZKEM1.ClearKeeperData(_machineNumber);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CLEARALLDATA;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Sets the device clock from the PC clock moved into the zone timeZoneGMT. It adds
        /// ValueAddInSummerTime during local daylight saving time, and subtracts the local standard
        /// UTC offset.
        /// </summary>
        public override bool SetDeviceTime(int timeZoneGMT)
        {
            try
            {
                // Any offset outside -12..12 falls back to the control's SetDeviceTime, which
                // takes no time value, and the summer adjustment is skipped.
                if (timeZoneGMT > 12 || timeZoneGMT < -12) // ignoro valor de zona caso seja inválido
                    return this.axCZKEM1.SetDeviceTime(this._machineNumber);

                // BaseUtcOffset is the local standard offset without daylight saving, so any
                // summer shift comes only from ValueAddInSummerTime below.
                TimeSpan utcOffset = TimeZoneInfo.Local.BaseUtcOffset;
                // Copies the current time field by field, which drops the fraction of a second
                // before the value is sent to the device.
                DateTime dtTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                // The summer hours are added only when ValueAddInSummerTime is non-zero and the
                // local zone is in daylight saving time at this moment.
                if (this.ValueAddInSummerTime != 0 && TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now))
                    dtTime = dtTime.AddHours(this.ValueAddInSummerTime);
                // Worked example: local time 10:00:00, a base offset of +1h, timeZoneGMT -3 and no
                // summer hours give 10:00 - 3h - 1h = 06:00:00. With 1 summer hour during daylight
                // saving time the result is 07:00:00.
                dtTime = dtTime.AddHours(timeZoneGMT) - utcOffset; // utilizo o valor enviado no socket como UTC

                // Sends the adjusted value to SetDeviceTime2 as separate year, month, day, hour,
                // minute and second values.
                return axCZKEM1.SetDeviceTime2(this._machineNumber, dtTime.Year, dtTime.Month, dtTime.Day, dtTime.Hour, dtTime.Minute, dtTime.Second);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SETDEVICETIME;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Passes the request to CancelOperation on the control and returns its result, with
        /// CANCELOPERATION recorded if it throws.
        /// </summary>
        public override bool CancelOperation()
        {
            try
            {
                return axCZKEM1.CancelOperation();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CANCELOPERATION;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Asks the control to start identify mode and returns its result; an exception becomes a
        /// STARTIDENTIFYMODE error and an ErrorConnectingDevice event.
        /// </summary>
        public override bool StartIdentifyMode()
        {
            try
            {
                return axCZKEM1.StartIdentify();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.STARTIDENTIFYMODE;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// The user id is passed as its decimal string, because StartEnrollEx takes the enroll
        /// number as text. The result comes back later through the enroll-finger event handlers.
        /// </summary>
        public override bool StartEnroll(int userId, int fingerID)
        {
            try
            {
                return axCZKEM1.StartEnrollEx(userId.ToString(), fingerID, 0);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.STARTENROLL;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// With no template version given, this overload delegates with an empty byte array. The
        /// six-argument PerformSetEnrollData then chooses the ID10 version.
        /// </summary>
        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword)
        {
            return PerformSetEnrollData(dwEnrollNumber, dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, new Byte[0]);
        }

        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes)
        {
            return PerformSetEnrollData(dwEnrollNumber, dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, templateBytes);
        }

        /// <summary>
        /// Only this overload lets the caller choose the template version, which decides which
        /// write call PerformSetEnrollData uses.
        /// </summary>
        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes, int versionFingerPrint)
        {
            return PerformSetEnrollData(dwEnrollNumber, dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, templateBytes, versionFingerPrint);
        }

        /// <summary>
        /// Sends hasAccess as true, so the enabled flag alone decides whether the user is stored as
        /// enabled.
        /// </summary>
        public override bool SetUserInfo(int dwEnrollNumber, string name, string password, int privilege, bool enabled, string RFIDCardnumber, string startTime, string endTime)
        {
            return PerformSetUserInfo(dwEnrollNumber, name, password, privilege, enabled, RFIDCardnumber, true);
        }

        /// <summary>
        /// The throw goes straight to the catch, so face data is never sent: the method always
        /// raises ErrorConnectingDevice and returns false.
        /// </summary>
        public override bool SetFace(int machineNumber, int dwEnrollNumber, int faceIndex, string strFaceData, int length)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Passes hasAccess through, so the user is stored as enabled only when enabled and
        /// hasAccess are both true.
        /// </summary>
        public override bool SetUserInfo(int dwEnrollNumber, string name, string password, int privilege, bool enabled, string RFIDCardnumber, bool hasAccess, string group, string startTime, string endTime)
        {
            return PerformSetUserInfo(dwEnrollNumber, name, password, privilege, enabled, RFIDCardnumber, hasAccess);
        }

        /// <summary>
        /// Reads every user with fingerprint templates included; null means the read threw, and an
        /// empty table means the read never succeeded.
        /// </summary>
        public override DataTable GetAllUserInfo()
        {
            return BuildAllUserInfoTable(true);
        }

        /// <summary>
        /// Only getFingerPrints is passed on to the builder method.
        /// </summary>
        public override DataTable GetAllUserInfo(bool getFingerPrints, bool getFaces, bool getPalm)
        {
            return BuildAllUserInfoTable(getFingerPrints);
        }

        /// <summary>
        /// The bool returned by GetDeviceInfo is ignored, so a call that fails without throwing
        /// returns whatever the ref value holds, at first -1. An exception also gives -1, so
        /// callers cannot tell the two apart by the value.
        /// </summary>
        public override int GetDeviceInfo(int dwInfo)
        {
            try
            {
                int iValue = -1;
                axCZKEM1.GetDeviceInfo(_machineNumber, dwInfo, ref iValue);
                return iValue;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.GETDEVICEINFO;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return -1;
            }
        }

        /// <summary>
        /// Returns an empty string both when the call throws and when the control leaves the ref
        /// value unchanged.
        /// </summary>
        public override string FirmwareVersion()
        {
            try
            {
                String vFirmware = String.Empty;
                axCZKEM1.GetFirmwareVersion(_machineNumber, ref vFirmware);
                return vFirmware;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.FIRMWAREVERSION;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return String.Empty;
            }
        }

        /// <summary>
        /// Like FirmwareVersion, but through an out parameter; an exception gives an empty string
        /// and a PRODUCTCODE error.
        /// </summary>
        public override string ProductCode()
        {
            try
            {
                String vProductCode = String.Empty;
                axCZKEM1.GetProductCode(_machineNumber, out vProductCode);
                return vProductCode;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.PRODUCTCODE;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return String.Empty;
            }
        }

        /// <summary>
        /// Beep, PlaySound, ClearLCD and WriteToLCD each pass their arguments to the matching
        /// control call and return its result. On an exception they record their own error kind and
        /// return false.
        /// </summary>
        public override bool Beep(int delayMS)
        {
            try
            {
                return axCZKEM1.Beep(delayMS);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.BEEP;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        public override bool PlaySound(int index)
        {
            try
            {
                return axCZKEM1.PlayVoiceByIndex(index);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.PLAYSOUND;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        public override bool ClearLCD()
        {
            try
            {
                return axCZKEM1.ClearLCD();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CLEARLCD;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        public override bool WriteToLCD(int row, int col, string text)
        {
            try
            {
                return axCZKEM1.WriteLCD(row, col, text);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.WRITETOLCD;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// iValue is declared outside the try so the catch can return it: -1 if the exception came
        /// before the control wrote a value.
        /// </summary>
        public override int GetDeviceStatus(int dwInfo)
        {
            int iValue = -1;
            try
            {
                axCZKEM1.GetDeviceStatus(_machineNumber, dwInfo, ref iValue);
                return iValue;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.GETDEVICESTATUS;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return iValue;
            }
        }

        /// <summary>
        /// Reads the whole attendance log into a new table, one row per record, and returns null if
        /// any step throws. The read is retried once after reconnecting if it fails the first time.
        /// </summary>
        public override DataTable GetGeneralLogData(bool byPeriod, DateTime startDate, DateTime endDate)
        {
            int errorCode = -1;
            DataTable logTable = AccessUtils.AccessUtils.GenerateGeneralLogTable();
            try
            {
                // LogMessage traces the start here and any failure in the catch, so the success
                // path and the failure path both leave a mark in the log.
                LogMessage("Start get logs");
                // Both read calls run before any record is fetched; only the result of
                // ReadGeneralLogData decides whether the fetch loop runs.
                axCZKEM1.ReadAllGLogData(_machineNumber);
                bool readedLog = this.axCZKEM1.ReadGeneralLogData(_machineNumber);
                // On a failed read: disconnect, wait 2 seconds, reconnect, wait 2 seconds, and
                // read again once. The results of Disconnect and ConnectEthernet are not checked;
                // only the second read decides. ConnectEthernet also drains the realtime buffer.
                if (!readedLog) // se falhar leitura tento desconectar/conectar reconhecidamente
                {
                    Disconnect();
                    System.Threading.Thread.Sleep(2000);
                    ConnectEthernet();
                    System.Threading.Thread.Sleep(2000);
                    axCZKEM1.ReadAllGLogData(_machineNumber);
                    readedLog = this.axCZKEM1.ReadGeneralLogData(_machineNumber);
                }
                if (readedLog)
                {
                    // The loop condition depends on the control's last error code, so it is read
                    // once before the loop and again after each record.
                    axCZKEM1.GetLastError(ref errorCode);
                    // Ends only when the control reports ERROR_DATAARRAY_END. Any other error
                    // after a failed fetch throws into the catch, which throws away the rows
                    // already gathered and returns null.
                    while (errorCode != (int)ZKErrorResponse.ERROR_DATAARRAY_END)
                    {
                        // The out variables are reset on every pass, so a failed fetch cannot
                        // carry values over from the previous record.
                        String sdwEnrollNumber = String.Empty;
                        Int32 idwVerifyMode = -1;
                        Int32 idwInOutMode = -1;
                        Int32 idwYear = -1;
                        Int32 idwMonth = -1;
                        Int32 idwDay = -1;
                        Int32 idwHour = -1;
                        Int32 idwMinute = -1;
                        Int32 idwSecond = -1;
                        String sWorkCode = "0";
                        Int32 idwWorkCode = -1;
                        // Pulls one record per call. The work code comes back through ref and is
                        // stored as text.
                        if (axCZKEM1.SSR_GetGeneralLogData(_machineNumber, out sdwEnrollNumber, out idwVerifyMode, out idwInOutMode, out idwYear, out idwMonth, out idwDay, out idwHour, out idwMinute, out idwSecond, ref idwWorkCode))
                        {
                            sWorkCode = idwWorkCode.ToString();
                            DateTime dtLog = DateTime.MinValue;
                            try
                            {
                                // A record with invalid date fields keeps DateTime.MinValue
                                // instead of stopping the read, and the row is still added.
                                dtLog = new DateTime(idwYear, idwMonth, idwDay, idwHour, idwMinute, idwSecond);
                            }
                            catch (Exception) { }
                            // Records that fall in local daylight saving time are moved by
                            // AddHoursInDaylightSavings. For example, a value of 1 turns 08:00
                            // into 09:00; a value of 0 turns the shift off.
                            if (this.AddHoursInDaylightSavings != 0 && TimeZoneInfo.Local.IsDaylightSavingTime(dtLog))
                                dtLog = dtLog.AddHours(this.AddHoursInDaylightSavings);
                            // An empty work code string is stored as "0".
                            if (sWorkCode == "") sWorkCode = "0";
                            try
                            {
                                // The column order must match the table built by
                                // GenerateGeneralLogTable. A row that fails to add is logged and
                                // skipped, and the loop goes on.
                                logTable.Rows.Add(sdwEnrollNumber, idwVerifyMode, idwInOutMode, sWorkCode, dtLog, "-1", -1);
                            }
                            catch (Exception ex)
                            {
                                LogMessage("error add mov to dataTable: ", ex);
                            }
                        }
                        else
                        {
                            // A failed fetch that reports the end of the data is the normal way
                            // out of the loop; anything else goes to the catch.
                            axCZKEM1.GetLastError(ref errorCode);
                            if (errorCode != (int)ZKErrorResponse.ERROR_DATAARRAY_END)
                                throw new Exception();
                        }

                        axCZKEM1.GetLastError(ref errorCode);
                    }
                    // Called only after a complete read, just before the table is returned.
                    StartRealTimeReads();
                    return logTable;
                }
                else
                {
                    LogMessage("Throw new excepetion");
                    // Reached when both read attempts fail. The throw sends the method into the
                    // shared catch, so the caller gets null and a GETGENERALLOGDATA error.
                    throw new Exception();
                }

            }
            catch (Exception e)
            {
                LogMessage("error get logs: ", e);
                this._lastError = DeviceConnection.LastError.GETGENERALLOGDATA;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return null;
            }
        }

        /// <summary>
        /// Passes the enroll number as its decimal string, because SSR_DeleteEnrollData takes it as
        /// text; the backup number chooses what is deleted.
        /// </summary>
        public override Boolean DeleteEnrollData(int dwEnrollnumber, int dwBackupNumber)
        {
            try
            {
                return axCZKEM1.SSR_DeleteEnrollData(_machineNumber, dwEnrollnumber.ToString(), dwBackupNumber);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.DELETEENROLLDATA;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns a table with at most one row: the constants -1 and -1 around the template
        /// string. It is empty when the user or finger has no template, and null if the call
        /// throws.
        /// </summary>
        public override DataTable GetEnrollDataStr(int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber)
        {
            try
            {
                DataTable fingerStrTable = AccessUtils.AccessUtils.GenerateFingerStrTable();
                Int32 idwErrorCode = -1;
                String TmpData = String.Empty;
                Int32 Privilege = -1, Length = 0;
                if (axCZKEM1.SSR_GetUserTmpStr(this._machineNumber, dwEnrollNumber.ToString(), dwBackupNumber, out TmpData, out Length))
                    fingerStrTable.Rows.Add(idwErrorCode, TmpData, Privilege);

                return fingerStrTable;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.GETENROLLDATASTR;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return null;
            }
        }

        /// <summary>
        /// The only operation here whose catch records no error and raises no event; an exception
        /// simply becomes false.
        /// </summary>
        public override Boolean RefreshData()
        {
            try
            {
                return axCZKEM1.RefreshData(_machineNumber);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Drains the realtime queue through CheckConnect while the transaction handlers are muted,
        /// and returns whether the realtime read worked.
        /// </summary>
        public override bool ReleaseMovimentsOnBuffer()
        {
            try
            {
                // The flag must be set before CheckConnect runs, because the events skipped while
                // draining are checked against it inside the handlers.
                _isReleasingMoviments = true;
                bool retorno = CheckConnect();
                _isReleasingMoviments = false;
                return retorno;
            }
            catch (Exception)
            {
                // The flag is cleared here too, so an exception during the drain does not leave
                // the handlers ignoring movements from then on.
                _isReleasingMoviments = false;
                this._lastError = DeviceConnection.LastError.CHECKCONNECTTEEE;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Connects like ConnectEthernet but skips the buffer drain and StartRealTimeReads. On an
        /// exception it records the error without raising ErrorConnectingDevice.
        /// </summary>
        private bool ConnectEthernetWithoutRelease()
        {
            try
            {
                if (this._password != 0)
                {
                    axCZKEM1.SetCommPassword(this._password);
                }

                bool result = axCZKEM1.Connect_Net(_ip, this._port);
                if (result)
                {
                    this._connected = true;
                }

                return result;
            }
            catch (Exception e)
            {
                this._lastError = DeviceConnection.LastError.CONNECTETHERNET;
                this._lastErrorString = this.GetStringFromLastError();
                return false;
            }
        }

        /// <summary>
        /// Nothing is started here; both realtime methods only report success, so the calls made
        /// after connecting and after disconnecting have no effect on the device.
        /// </summary>
        public override bool StartRealTimeReads()
        {
            return true;
        }

        public override bool StopRealTimeReads()
        {
            return true;
        }

        /// <summary>
        /// The throw goes straight into the catch, so this always reports an error and returns
        /// false, and the hashtable is left untouched.
        /// </summary>
        public override bool RemoveIDFromHashTable(String key)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Calls ACUnlock with this machine number and the delay, and returns its result.
        /// </summary>
        public override bool UnlockDoor(int delay, int doorNumber)
        {
            try
            {
                return this.axCZKEM1.ACUnlock(this._machineNumber, delay);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.UNLOCK;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Sends the user's time zones as one colon-joined string, for example 1, 2 and 3 become
        /// "1:2:3".
        /// </summary>
        public override bool SetUserTZ(int enrollNumber, ArrayList timeZoneIds)
        {
            try
            {
                return this.axCZKEM1.SetUserTZStr(this._machineNumber, enrollNumber, GetZKListFormatedString(timeZoneIds));
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SETUSERTZ;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// The enroll number goes to SSR_EnableUser as text, together with the enable flag.
        /// </summary>
        public override bool EnableUser(int enrollNumber, bool enable)
        {
            try
            {
                return this.axCZKEM1.SSR_EnableUser(this._machineNumber, enrollNumber.ToString(), enable);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SETUSERTZ;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Only the numeric userGroup reaches SetUserGroup, together with this machine number and
        /// the enroll number.
        /// </summary>
        public override bool SetUserGroup(int enrollNumber, string idGroup, int userGroup)
        {
            try
            {
                return this.axCZKEM1.SetUserGroup(this._machineNumber, enrollNumber, userGroup);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SETUSERTZ;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Uses the same colon-joined format as SetUserTZ, but for a group instead of a single
        /// user.
        /// </summary>
        public override bool SetGroupTZ(int groupId, ArrayList timeZoneIds)
        {
            try
            {
                return this.axCZKEM1.SetGroupTZStr(this._machineNumber, groupId, GetZKListFormatedString(timeZoneIds));
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SETUSERTZ;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Writes one time zone as three consecutive device time-zone slots, each filled by
        /// GetTZStringZK for part 1, 2 or 3 of the week schedule.
        /// </summary>
        public override bool SetTZInfo(int timeZoneNumber, Hashtable weekTimeZone)
        {
            try
            {
                // Each zone takes three slots. For example, timeZoneNumber 1 writes slots 1, 2 and
                // 3, and timeZoneNumber 2 writes slots 4, 5 and 6.
                int firstTZIndex = timeZoneNumber * 3 - 2;
                String[] tzStrings = new String[3];
                AccessUtils.DayScheduleBlock scheduleBlock = new AccessUtils.DayScheduleBlock();
                // All three strings are built before any write, so an error while building them
                // means no slot is changed.
                tzStrings[0] = scheduleBlock.GetTZStringZK(weekTimeZone, 1);
                tzStrings[1] = scheduleBlock.GetTZStringZK(weekTimeZone, 2);
                tzStrings[2] = scheduleBlock.GetTZStringZK(weekTimeZone, 3);
                try
                {
                    // The result of each SetTZInfo call is not checked; only an exception stops
                    // the loop. Slots already written stay written.
                    for (int tzOffset = 0; tzOffset < tzStrings.Length; tzOffset++)
                    {
                        this.axCZKEM1.SetTZInfo(this._machineNumber, firstTZIndex + tzOffset, tzStrings[tzOffset]);
                    }
                }
                catch
                {
                    this._lastError = DeviceConnection.LastError.SETUSERTZ;
                    this._lastErrorString = this.GetStringFromLastError();
                    ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                    return false;
                }
                // True here means only that no exception was thrown while the three slots were
                // written.
                return true;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SETUSERTZ;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        #region Private functions

        /// <summary>
        /// Writes one user's card and info while the device is disabled, then refreshes its data
        /// and enables it again. Returns the result of SSR_SetUserInfo only.
        /// </summary>
        private Boolean PerformSetUserInfo(int dwEnrollNumber, string name, string password, int privilege, bool enabled, string RFIDCardnumber, bool hasAccess)
        {
            try
            {
                // The device is disabled for the write and enabled again afterwards. If a call in
                // between throws, the catch returns without calling EnableDevice(true).
                axCZKEM1.EnableDevice(this._machineNumber, false);
                // The card number is staged on the control first; SSR_SetUserInfo then stores it
                // together with the user's other fields.
                this.axCZKEM1.SetStrCardNumber(RFIDCardnumber);
                // The stored enabled flag is enabled && hasAccess. For example, an enabled user
                // without access is written as disabled.
                Boolean retorno = this.axCZKEM1.SSR_SetUserInfo(this._machineNumber, dwEnrollNumber.ToString(), name, password, privilege, enabled && hasAccess);
                // RefreshData makes the device use the new data before it is enabled again; its
                // own result does not change the return value.
                this.axCZKEM1.RefreshData(this._machineNumber);
                axCZKEM1.EnableDevice(this._machineNumber, true);
                return retorno;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SETUSERINFO;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        // The time zone ids, in list order, as the terminal takes them.
        private String GetZKListFormatedString(ArrayList timeZoneIds)
        {
            // ArrayList.ToArray gives objects, and String.Join uses each one's ToString. An empty
            // list gives an empty string.
            return String.Join(":", timeZoneIds.ToArray());
        }


        /// <summary>
        /// Fixes the template version to ID10, so both SetEnrollData overloads without a version
        /// write through SetUserTmpExStr.
        /// </summary>
        private Boolean PerformSetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes)
        {
            try
            {
                return PerformSetEnrollData(dwEnrollNumber, dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, templateBytes, (int)VersionFingerPrintZK.ID10);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SETENROLLDATA;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Writes one fingerprint template inside a batch update while the device is disabled.
        /// versionFingerPrint chooses which write call is used.
        /// </summary>
        private Boolean PerformSetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes, int versionFingerPrint)
        {
            try
            {
                Boolean retorno = false;

                // The same disable, refresh and enable pattern as PerformSetUserInfo keeps the
                // device from being used while the template is written.
                axCZKEM1.EnableDevice(this._machineNumber, false);
                // If the batch cannot be opened, no template is written and retorno stays false,
                // but BatchUpdate, RefreshData and EnableDevice below still run.
                if (this.axCZKEM1.BeginBatchUpdate(this._machineNumber, 1))
                {
                    // ID10 templates go through SetUserTmpExStr; every other version value uses
                    // SSR_SetUserTmpStr.
                    if (versionFingerPrint == (int)VersionFingerPrintZK.ID10)
                    {
                        retorno = this.axCZKEM1.SetUserTmpExStr(this._machineNumber, dwEnrollNumber.ToString(), dwBackupNumber, 1, dwEnrollData);
                    }
                    else
                    {
                        retorno = this.axCZKEM1.SSR_SetUserTmpStr(this._machineNumber, dwEnrollNumber.ToString(), dwBackupNumber, dwEnrollData);
                    }
                }
                // BatchUpdate commits the batch opened above; the template is only written to the
                // device after this call.
                this.axCZKEM1.BatchUpdate(this._machineNumber);
                this.axCZKEM1.RefreshData(this._machineNumber);
                axCZKEM1.EnableDevice(this._machineNumber, true);
                return retorno;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SETENROLLDATA;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Builds one row per device user, with a nested finger table when asked. Returns an empty
        /// table if the user read never succeeds, and null if anything throws.
        /// </summary>
        private DataTable BuildAllUserInfoTable(bool getFingerPrints)
        {
            try
            {
                DataTable userInfoTable = AccessUtils.AccessUtils.GenerateUserInformationTable();
                Int32 errorCode = -1;
                
                // The same single retry as GetGeneralLogData: on failure, disconnect, wait 2
                // seconds, reconnect, wait 2 seconds, and call ReadAllUserID once more.
                bool readedUsers = this.axCZKEM1.ReadAllUserID(this._machineNumber);
                if (!readedUsers) // se falhar leitura tento desconectar/conectar reconhecidamente
                {
                    Disconnect();
                    System.Threading.Thread.Sleep(2000);
                    ConnectEthernet();
                    System.Threading.Thread.Sleep(2000);
                    readedUsers = this.axCZKEM1.ReadAllUserID(this._machineNumber);
                }
                // If the second read also fails, the empty table is returned and no error is
                // recorded.
                if (readedUsers)
                {
                    // All templates are loaded in one call before the user loop, so the per-user
                    // template reads below can return data.
                    if (getFingerPrints)
                    {
                        this.axCZKEM1.ReadAllTemplate(this._machineNumber);
                    }
                    axCZKEM1.GetLastError(ref errorCode);
                    // errorCode is only refreshed when a user fetch fails, so the loop ends only
                    // once SSR_GetAllUserInfo returns false and the control reports the end of the
                    // data.
                    while (errorCode != (int)ZKErrorResponse.ERROR_DATAARRAY_END)
                    {
                        String Passwd = String.Empty;
                        String dwEnrollNumber = String.Empty, name = String.Empty;
                        Int32 privilege = -1;
                        bool enabled = false;
                        String RFIDCardnumber = String.Empty;
                        // Each successful call returns the next user's enroll number, name,
                        // password, privilege and enabled flag.
                        if (this.axCZKEM1.SSR_GetAllUserInfo(this._machineNumber, out dwEnrollNumber, out name, out Passwd, out privilege, out enabled))
                        {
                            // A finger table is created for every user, even when templates are
                            // not read, so the nested column always holds a table.
                            DataTable fingerTable = AccessUtils.AccessUtils.GenerateFingerTable();
                            if (getFingerPrints)
                            {
                                #region GetFingerPrints
                                String TmpData = String.Empty;
                                int TmpLength = -1;
                                int idwMajorVer = 1;
                                // Tries every finger index from 0 up to, but not including,
                                // FingerIndex.NONE. Fingers with no template are left out of the
                                // table.
                                for (int idwFingerIndex = 0; idwFingerIndex < (int)FingerIndex.NONE; idwFingerIndex++)
                                {
                                    // idwMajorVer receives the template version from the control,
                                    // but the row keeps only the index, the template string and
                                    // its length.
                                    if (this.axCZKEM1.GetUserTmpExStr(this._machineNumber, dwEnrollNumber, idwFingerIndex, out idwMajorVer, out TmpData, out TmpLength))
                                    {
                                        fingerTable.Rows.Add(idwFingerIndex, TmpData, TmpLength, new Byte[0]);
                                    }
                                }
                                #endregion
                            }
                            // Reads the card number the control holds after the user fetch above;
                            // this call has to come after SSR_GetAllUserInfo for the same user.
                            this.axCZKEM1.GetStrCardNumber(out RFIDCardnumber);
                            // The column order must match GenerateUserInformationTable. The values
                            // after the finger table are the fixed true and 0 and two empty
                            // tables.
                            userInfoTable.Rows.Add(dwEnrollNumber, name, Passwd, privilege, enabled, RFIDCardnumber, fingerTable, true, 0, new DataTable(), new DataTable());
                        }
                        else
                        {
                            // An error other than the end of the data throws into the catch, so a
                            // failure partway through returns null instead of a partial table.
                            this.axCZKEM1.GetLastError(ref errorCode);
                            if (errorCode != (int)ZKErrorResponse.ERROR_DATAARRAY_END)
                                throw new Exception();
                        }
                    }
                }

                return userInfoTable;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.GETALLUSERINFO;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Both fingerprint-reading overrides throw into their catch, so each always raises
        /// ErrorConnectingDevice: this one returns an empty string, the next an empty DataTable.
        /// </summary>
        public override String ReadFingerPrint()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTETHERNET;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return String.Empty;
            }
        }

        public override DataTable ReadFingerPrintZKUSBv10()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTETHERNET;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return new DataTable();
            }
        }

        #region METODOS COMMON DEVICES

        /// <summary>
        /// Returns true without making any call to the device.
        /// </summary>
        public override bool SwitchRelay(string idDevice, int doorNumber, Boolean activate)
        {
            try
            {
                return true;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// The throw goes straight to the catch, so this always records an error, raises
        /// ErrorConnectingDevice and returns false.
        /// </summary>
        public override Boolean InitSDK()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        #region Controle de Acesso

        public override bool SetAccessPeriodOfTime(DateTime startTime1, DateTime stopTime1, DateTime startTime2, DateTime stopTime2, DateTime startTime3, DateTime stopTime3)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SETACCESSPERIODOFTIME;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        public override Boolean SetCompleteUserInfo(int enrollNumber, String name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, Byte[] templates, int rfidCustomID, byte[] faceTemplates)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        public override bool SetCompleteUserInfo(int enrollNumber, String name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, Byte[] templates, int rfidCustomID, int scheduleGroup, byte[] faceTemplates)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }
        /// <summary>
        /// Returns true without sending anything to the device.
        /// </summary>
        public override bool SetCompleteUserInfo(int enrollNumber, String name, int password, bool enabled, int privilege, string RFIDCardnumber, int numberOfFingers, Byte[] templates, int cardCustomID, int scheduleGroup, byte[] faceTemplates)
        {
            return true;
        }
        /// <summary>
        /// Passes byPeriod as false, so the whole stored log is read each time; the two dates are
        /// not used by the callee.
        /// </summary>
        public override DataTable GetNewRecords() // faco chamada a versao sem historico pois o dispositivo trabalha com o ultimo
        {
            try
            {
                return GetGeneralLogData(false, DateTime.Now, DateTime.Now);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return GetGeneralLogData(false, DateTime.Now, DateTime.Now);
            }
        }

        /// <summary>
        /// Does the same as Restart(), but records CONNECTCOM as the error kind.
        /// </summary>
        public override bool Restart(String idDevice)
        {
            try
            {
                return axCZKEM1.RestartDevice(_machineNumber);
            }
            catch (Exception ex)
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        public override bool UnlockDoor(String idDevice, int delay, int doorNumber, Boolean manualClosing)
        {
            try
            {
                throw new Exception();
            }
            catch (Exception ex)
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        public override bool ReadCard()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        public override bool SetTimeZone(String idTimeZone, int Sun1, int Sun2, int Sun3, int Mon1, int Mon2, int Mon3, int Tue1, int Tue2, int Tue3, int Wed1, int Wed2, int Wed3, int Thu1, int Thu2, int Thu3, int Fri1, int Fri2, int Fri3, int Sat1, int Sat2, int Sat3, int Hol1Time1, int Hol1Time2, int Hol1Time3, int Hol2Time1, int Hol2Time2, int Hol2Time3, int Hol3Time1, int Hol3Time2, int Hol3Time3)
        {
            try
            {
                throw new Exception();
            }
            catch (Exception ex)
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        public override bool SetUserAuthorize(String idEmployee, String idTimeZone, int AuthorizeDoorId)
        {
            try
            {
                throw new Exception();
            }
            catch (Exception ex)
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        #region Controle de Acesso v2.2

        /// <summary>
        /// Returns the work code text on success, the control's numeric error as text when the read
        /// fails, and "" when the id is not an integer or the call throws.
        /// </summary>
        public override String getWorkCode(String workCodeId)
        {
            try
            {
                String vWorkCode = "";
                int idwErrorCode = -1;
                int nWorkCodeID = 0;
                // int.TryParse rejects text such as "7a" without throwing, so the method falls
                // through to the final return of "".
                if (int.TryParse(workCodeId, out nWorkCodeID))
                {
                    if (axCZKEM1.SSR_GetWorkCode(nWorkCodeID, out vWorkCode))
                    {
                        return vWorkCode;
                    }
                    else
                    {
                        axCZKEM1.GetLastError(ref idwErrorCode);
                        return idwErrorCode.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                this._lastError = DeviceConnection.LastError.GETWORKCODE;
                this._lastErrorString = this.GetStringFromLastError();
            }
            return "";
        }

        /// <summary>
        /// Returns "ok" on success, the control's error number as text on failure, and "" for an id
        /// that is not an integer or when the call throws.
        /// </summary>
        public override String setWorkCode(String workCodeId, String workCodeName)
        {
            try
            {
                int idwErrorCode = -1;
                int nWorkCodeID = 0;
                if (int.TryParse(workCodeId, out nWorkCodeID))
                {
                    if (axCZKEM1.SSR_SetWorkCode(nWorkCodeID, workCodeName))
                    {
                        return "ok";
                    }
                    else
                    {
                        axCZKEM1.GetLastError(ref idwErrorCode);
                        return idwErrorCode.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                this._lastError = DeviceConnection.LastError.SETWORKCODE;
                this._lastErrorString = this.GetStringFromLastError();
            }
            return "";
        }

        /// <summary>
        /// The id "-1" clears every work code; any other integer id deletes that one code. Success
        /// returns "ok".
        /// </summary>
        public override String deleteWorkCode(String workCodeId)
        {
            try
            {
                int idwErrorCode = -1;
                int nWorkCodeID = 0;
                // Checked before parsing, so "-1" always takes the clear-all path even though it
                // is also a valid integer.
                if (workCodeId == "-1")
                {
                    if (axCZKEM1.SSR_ClearWorkCode())
                    {
                        return "ok";
                    }
                    else
                    {
                        axCZKEM1.GetLastError(ref idwErrorCode);
                    }
                }
                else
                    if (int.TryParse(workCodeId, out nWorkCodeID))
                    {
                        // A failed delete of a single code returns the control's error number as
                        // text, in the same way as getWorkCode and setWorkCode.
                        if (axCZKEM1.SSR_DeleteWorkCode(nWorkCodeID))
                        {
                            return "ok";
                        }
                        else
                        {
                            axCZKEM1.GetLastError(ref idwErrorCode);
                            return idwErrorCode.ToString();
                        }
                    }
            }
            catch (Exception ex)
            {
                this._lastError = DeviceConnection.LastError.DELETEWORKCODE;
                this._lastErrorString = this.GetStringFromLastError();
            }
            return "";
        }

        #endregion

        /// <summary>
        /// ReadTag and WriteTag both throw into their catch, so they always raise
        /// ErrorConnectingDevice, returning "" and false.
        /// </summary>
        public override String ReadTag()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return "";
            }
        }

        public override bool WriteTag(string tagNumber)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// StartEnrollWithReturn, ReadCardWithReturn, ReadSystemInfo and ReadConfig each throw at
        /// once; the catch records CONNECTCOM, raises ErrorConnectingDevice and returns null or "".
        /// </summary>
        public override Byte[] StartEnrollWithReturn(int userId, int fingerID)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return null;
            }
        }

        public override String ReadCardWithReturn()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return "";
            }
        }

        public override String ReadSystemInfo()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return "";
            }
        }

        public override String ReadConfig()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return "";
            }
        }

        public override Boolean SetConfigurations(Boolean dhcp, Boolean useServer, Boolean syncTime, String ipAddress, String gateway, String subnetMask, String serverIP, String port)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        public override Boolean setInbioMultiCard(String index, String doorId, String group1, String group2, String group3, String group4, String group5)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }

        public override Boolean deleteInbioMultiCard(String index, String group)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return true;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// The throw goes straight to the catch, so no palm data is sent: an error is always
        /// recorded and false returned.
        /// </summary>
        public override bool SetPalm(int machineNumber, int dwEnrollNumber, int index, string template)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        #region SUPREMA

        /// <summary>
        /// strResult is set before the try because C# requires an out parameter to be assigned on
        /// every return path, including the catch.
        /// </summary>
        public override bool InbioData(int type, string tableName, string data, string filter, string options, out string strResult)
        {
            strResult = "";
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.CONNECTCOM;
                this._lastErrorString = this.GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, this._lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns true without contacting the device, as do the other no-op members below.
        /// </summary>
        public override bool SendInbioInformation()
        {
            return true;
        }

        public override String ScreenShot(String path)
        {
            return "";
        }

        #endregion

        #region Led Panel devices
        /// <summary>
        /// The LED panel, screenshot and door-configuration overrides do not use the control; they
        /// return fixed values so callers always get success or an empty string.
        /// </summary>
        public override bool SendTextLedPanel(int window, string text, string color, int font)
        {
            return true;
        }

        public override bool SendStaticTextLedPanel(int window, string text, string color, int font, int width, int height)
        {
            return true;
        }

        public override bool SendPictureLedPanel(int window, int width, int height, string picture)
        {
            return true;
        }
        #endregion

        public override bool SupremaRemoveDoor()
        {
            return true;
        }

        public override bool SupremaAddDoor(string doorName, int timeout, int relay, int doorPort, int doorSwitchType)
        {
            return true;
        }

        public override bool SupremaAuthConfig(string authMode, bool useServerMatching, bool useFullAccess,
            int authTimeout)
        {
            return true;
        }
    }
}
