/*
 * STAND-IN: this file stands in for the fingerprint/card time-attendance terminal and for the
 * ActiveX control of its maker's SDK, which no registry serves and which cannot run here. It is
 * not that SDK: it is a plain in-memory terminal written from the calls that the connector and its
 * form make, so that their code runs. Every answer comes from the state that the calls and the
 * person at the terminal built.
 *
 * Result codes (GetLastError, OnEnrollFinger's actionResult): 0 done, 1 a parameter is missing or
 * wrong, 2 the key already exists, 3 canceled, 4 no more data, -1 not connected, -2 no such
 * record, -3 the comm key does not match.
 * GetDeviceStatus: 1 administrators, 2 users, 3 fingerprint templates, 4 users with a password,
 * 5 attendance records, 6 work codes, 7 users with a card.
 * GetDeviceInfo: 1 machine number, 2 enabled (1) or not (0), 3 the door's last unlock delay in
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Axzkemkeeper
{
    public delegate void _IZKEMEvents_OnAttTransactionExEventHandler(object sender, _IZKEMEvents_OnAttTransactionExEvent e);
    public delegate void _IZKEMEvents_OnAlarmEventHandler(object sender, _IZKEMEvents_OnAlarmEvent e);
    public delegate void _IZKEMEvents_OnDeleteTemplateEventHandler(object sender, _IZKEMEvents_OnDeleteTemplateEvent e);
    public delegate void _IZKEMEvents_OnDoorEventHandler(object sender, _IZKEMEvents_OnDoorEvent e);
    public delegate void _IZKEMEvents_OnEMDataEventHandler(object sender, _IZKEMEvents_OnEMDataEvent e);
    public delegate void _IZKEMEvents_OnEmptyCardEventHandler(object sender, _IZKEMEvents_OnEmptyCardEvent e);
    public delegate void _IZKEMEvents_OnEnrollFingerEventHandler(object sender, _IZKEMEvents_OnEnrollFingerEvent e);
    public delegate void _IZKEMEvents_OnEnrollFingerExEventHandler(object sender, _IZKEMEvents_OnEnrollFingerExEvent e);
    public delegate void _IZKEMEvents_OnFingerFeatureEventHandler(object sender, _IZKEMEvents_OnFingerFeatureEvent e);
    public delegate void _IZKEMEvents_OnHIDNumEventHandler(object sender, _IZKEMEvents_OnHIDNumEvent e);
    public delegate void _IZKEMEvents_OnKeyPressEventHandler(object sender, _IZKEMEvents_OnKeyPressEvent e);
    public delegate void _IZKEMEvents_OnNewUserEventHandler(object sender, _IZKEMEvents_OnNewUserEvent e);
    public delegate void _IZKEMEvents_OnVerifyEventHandler(object sender, _IZKEMEvents_OnVerifyEvent e);
    public delegate void _IZKEMEvents_OnWriteCardEventHandler(object sender, _IZKEMEvents_OnWriteCardEvent e);

    public class _IZKEMEvents_OnAttTransactionEvent
    {
        public int enrollNumber, attState, verifyMethod, year, month, day, hour, minute, second;
    }

    public class _IZKEMEvents_OnAttTransactionExEvent
    {
        public string enrollNumber;
        public int attState, verifyMethod, year, month, day, hour, minute, second, workCode;
    }

    public class _IZKEMEvents_OnEnrollFingerEvent
    {
        public int enrollNumber, fingerIndex, actionResult, templateLength;
    }

    public class _IZKEMEvents_OnFingerFeatureEvent
    {
        public int score;
    }

    public class _IZKEMEvents_OnHIDNumEvent
    {
        public int cardNumber;
    }

    public class _IZKEMEvents_OnVerifyEvent
    {
        public int userID;
    }

    public class _IZKEMEvents_OnAlarmEvent { }
    public class _IZKEMEvents_OnDeleteTemplateEvent { }
    public class _IZKEMEvents_OnDoorEvent { }
    public class _IZKEMEvents_OnEMDataEvent { }
    public class _IZKEMEvents_OnEmptyCardEvent { }
    public class _IZKEMEvents_OnEnrollFingerExEvent { }
    public class _IZKEMEvents_OnKeyPressEvent { }
    public class _IZKEMEvents_OnNewUserEvent { }
    public class _IZKEMEvents_OnWriteCardEvent { }

    /// <summary>A user held by the terminal.</summary>
    public class TerminalUser
    {
        public string EnrollNumber, Name, Password, Card = "", TimeZones = "";
        public int Privilege, Group;
        public bool Enabled;
        public readonly Dictionary<int, string> Templates = new Dictionary<int, string>();
        public readonly Dictionary<int, int> TemplateFlags = new Dictionary<int, int>();
    }

    /// <summary>An attendance record in the terminal's log.</summary>
    public class TerminalLogRecord
    {
        public string EnrollNumber;
        public int VerifyMethod, AttState, WorkCode;
        public DateTime Time;
    }

    /// <summary>
    /// This stub derives from Windows Forms Control, not from AxHost as an ActiveX wrapper class
    /// does, so it hosts no ActiveX control, and OcxState is only a plain auto-property.
    /// </summary>
    public class AxCZKEM : Control, ISupportInitialize
    {
        const int Ok = 0, MissingParameter = 1, DuplicatedKey = 2, Canceled = 3, DataArrayEnd = 4, NotConnected = -1, NotFound = -2, WrongCommKey = -3;
        const int Voices = 12;
        const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        public event _IZKEMEvents_OnHIDNumEventHandler OnHIDNum;
        public event _IZKEMEvents_OnWriteCardEventHandler OnWriteCard;
        public event _IZKEMEvents_OnEmptyCardEventHandler OnEmptyCard;
        public event _IZKEMEvents_OnDeleteTemplateEventHandler OnDeleteTemplate;
        public event EventHandler OnFinger;
        public event _IZKEMEvents_OnEMDataEventHandler OnEMData;
        public event _IZKEMEvents_OnDoorEventHandler OnDoor;
        public new event _IZKEMEvents_OnKeyPressEventHandler OnKeyPress;
        public event _IZKEMEvents_OnNewUserEventHandler OnNewUser;
        public event _IZKEMEvents_OnAlarmEventHandler OnAlarm;
        public event EventHandler OnConnected;
        public event _IZKEMEvents_OnEnrollFingerExEventHandler OnEnrollFingerEx;
        public event EventHandler OnDisConnected;
        public event _IZKEMEvents_OnVerifyEventHandler OnVerify;
        public event _IZKEMEvents_OnAttTransactionExEventHandler OnAttTransactionEx;
        public event _IZKEMEvents_OnEnrollFingerEventHandler OnEnrollFinger;
        public event _IZKEMEvents_OnFingerFeatureEventHandler OnFingerFeature;

        // What the terminal holds, readable for a look at it.
        public readonly List<TerminalUser> Users = new List<TerminalUser>();
        public readonly List<TerminalLogRecord> Log = new List<TerminalLogRecord>();
        public readonly Dictionary<int, string> WorkCodes = new Dictionary<int, string>();
        public readonly Dictionary<int, string> TimeZones = new Dictionary<int, string>();
        public readonly Dictionary<int, string> GroupTimeZones = new Dictionary<int, string>();
        public readonly Dictionary<int, string> LcdRows = new Dictionary<int, string>();
        public int CommKey { get; private set; }
        public bool Connected { get; private set; }
        public bool DeviceEnabled { get; private set; } = true;
        public DateTime DoorOpenUntil { get; private set; }
        public int LastVoice { get; private set; } = -1;

        private readonly Queue<Action> _realtime = new Queue<Action>();
        private int _lastError, _commPassword, _unlockDelay, _logCursor = -1, _userCursor = -1, _callsBeforeLinkLoss = -1;
        private TimeSpan _clockOffset;
        private string _nextCard;
        private TerminalUser _lastReadUser, _enrollUser;
        private int _enrollFinger;

        public AxHost.State OcxState { get; set; }

        /// <summary>
        /// BeginInit and EndInit have empty bodies in this stub, whereas on an AxHost they take
        /// part in creating the hosted control.
        /// </summary>
        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>The terminal's clock.</summary>
        public DateTime Now { get { return DateTime.Now + _clockOffset; } }

        #region The person at the terminal
        /// <summary>A user identifies: a known, enabled user is logged and reported; anyone else is not verified.</summary>
        public void Verify(string enrollNumber, int verifyMethod, int attState, int workCode)
        {
            if (!DeviceEnabled) return;
            TerminalUser user = FindUser(enrollNumber);
            if (user == null || !user.Enabled)
            {
                Queue(() => OnVerify?.Invoke(this, new _IZKEMEvents_OnVerifyEvent { userID = -1 }));
                return;
            }
            DateTime t = Now;
            Log.Add(new TerminalLogRecord { EnrollNumber = enrollNumber, VerifyMethod = verifyMethod, AttState = attState, WorkCode = workCode, Time = t });
            int userId;
            int.TryParse(enrollNumber, out userId);
            Queue(() => OnVerify?.Invoke(this, new _IZKEMEvents_OnVerifyEvent { userID = userId }));
            Queue(() => OnAttTransactionEx?.Invoke(this, new _IZKEMEvents_OnAttTransactionExEvent { enrollNumber = enrollNumber, attState = attState, verifyMethod = verifyMethod, year = t.Year, month = t.Month, day = t.Day, hour = t.Hour, minute = t.Minute, second = t.Second, workCode = workCode }));
        }

        /// <summary>A finger is placed on the sensor; it also completes a waiting enrolment.</summary>
        public void PlaceFinger(int score)
        {
            if (!DeviceEnabled) return;
            Queue(() => OnFinger?.Invoke(this, EventArgs.Empty));
            Queue(() => OnFingerFeature?.Invoke(this, new _IZKEMEvents_OnFingerFeatureEvent { score = score }));
            if (_enrollUser == null) return;
            int result = DuplicatedKey;
            if (!_enrollUser.Templates.ContainsKey(_enrollFinger))
            {
                // The stand-in cannot scan a finger: it stores a plain template in its place.
                _enrollUser.Templates[_enrollFinger] = "TEMPLATE:" + _enrollUser.EnrollNumber + ":" + _enrollFinger + ":" + score;
                _enrollUser.TemplateFlags[_enrollFinger] = 1;
                result = Ok;
            }
            EndEnrollment(result, _enrollUser.Templates[_enrollFinger].Length);
        }

        /// <summary>A card is shown to the reader.</summary>
        public void ShowCard(int cardNumber)
        {
            if (!DeviceEnabled) return;
            Queue(() => OnHIDNum?.Invoke(this, new _IZKEMEvents_OnHIDNumEvent { cardNumber = cardNumber }));
        }

        /// <summary>The comm key is set at the terminal's menu.</summary>
        public void SetCommKeyAtMenu(int commKey)
        {
            CommKey = commKey;
        }

        /// <summary>The network link fails after the given number of further calls, as when a cable is pulled mid-read.</summary>
        public void LoseLinkAfter(int calls)
        {
            _callsBeforeLinkLoss = calls;
        }
        #endregion

        #region Connection
        public bool SetCommPassword(int commKey)
        {
            _commPassword = commKey;
            return Done(true, Ok);
        }

        public bool Connect_Net(string ip, int port)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ip ?? "", out address) || address.AddressFamily != AddressFamily.InterNetwork || ip.Split('.').Length != 4 || port < 1 || port > 65535)
                return Done(false, MissingParameter);
            if (_commPassword != CommKey)
                return Done(false, WrongCommKey);
            Connected = true;
            OnConnected?.Invoke(this, EventArgs.Empty);
            return Done(true, Ok);
        }

        public void Disconnect()
        {
            Drop();
        }

        public bool RestartDevice(int machineNumber)
        {
            return Ready() && Drop();
        }

        public bool GetLastError(ref int errorCode)
        {
            errorCode = _lastError;
            return true;
        }
        #endregion

        #region Realtime
        public bool ReadRTLog(int machineNumber)
        {
            return Ready();
        }

        public bool GetRTLog(int machineNumber)
        {
            if (!Ready()) return false;
            if (_realtime.Count == 0) return Done(false, DataArrayEnd);
            _realtime.Dequeue()();
            return true;
        }

        public bool StartEnrollEx(string userId, int fingerIndex, int flag)
        {
            if (!Ready()) return false;
            TerminalUser user = FindUser(userId);
            if (user == null) return Done(false, NotFound);
            if (fingerIndex < 0 || fingerIndex > 9) return Done(false, MissingParameter);
            _enrollUser = user;
            _enrollFinger = fingerIndex;
            return true;
        }

        public bool CancelOperation()
        {
            if (!Ready()) return false;
            if (_enrollUser != null) EndEnrollment(Canceled, 0);
            return true;
        }

        public bool StartIdentify()
        {
            if (!Ready()) return false;
            _enrollUser = null;
            return true;
        }
        #endregion

        #region Device
        public bool EnableDevice(int machineNumber, bool enable)
        {
            if (!Ready()) return false;
            DeviceEnabled = enable;
            return true;
        }

        /// <summary>
        /// RefreshData, BeginBatchUpdate and BatchUpdate only check the link in this stub. In the
        /// SDK, RefreshData has the terminal reload its data, and BeginBatchUpdate starts buffering
        /// uploads that BatchUpdate then sends.
        /// </summary>
        public bool RefreshData(int machineNumber) { return Ready(); }

        public bool BeginBatchUpdate(int machineNumber, int updateFlag) { return Ready(); }

        public bool BatchUpdate(int machineNumber) { return Ready(); }

        /// <summary>
        /// Only checks the link and makes no sound, unlike the SDK call, which makes the terminal
        /// beep.
        /// </summary>
        public bool Beep(int delayMS) { return Ready(); }

        public bool SetDeviceTime(int machineNumber)
        {
            if (!Ready()) return false;
            _clockOffset = TimeSpan.Zero;
            return true;
        }

        public bool SetDeviceTime2(int machineNumber, int year, int month, int day, int hour, int minute, int second)
        {
            if (!Ready()) return false;
            try
            {
                _clockOffset = new DateTime(year, month, day, hour, minute, second) - DateTime.Now;
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return Done(false, MissingParameter);
            }
        }

        public bool GetDeviceStatus(int machineNumber, int status, ref int value)
        {
            if (!Ready()) return false;
            int[] counts = { Users.Count(u => u.Privilege != 0), Users.Count, Users.Sum(u => u.Templates.Count), Users.Count(u => !String.IsNullOrEmpty(u.Password)), Log.Count, WorkCodes.Count, Users.Count(u => u.Card != "") };
            if (status < 1 || status > counts.Length) return Done(false, MissingParameter);
            value = counts[status - 1];
            return true;
        }

        public bool GetDeviceInfo(int machineNumber, int info, ref int value)
        {
            if (!Ready()) return false;
            // The machine number always reads 1 in this stub, whatever the caller passes, while
            // the SDK reads the terminal's own settings.
            int[] settings = { 1, DeviceEnabled ? 1 : 0, _unlockDelay };
            if (info < 1 || info > settings.Length) return Done(false, MissingParameter);
            value = settings[info - 1];
            return true;
        }

        public bool GetFirmwareVersion(int machineNumber, ref string version)
        {
            if (!Ready()) return false;
            // This stub returns a fixed string, while the SDK returns the terminal's own firmware
            // version.
            version = "Stand-in 1.0";
            return true;
        }

        public bool GetProductCode(int machineNumber, out string productCode)
        {
            productCode = "";
            if (!Ready()) return false;
            // This stub returns a fixed product code, while the SDK reads it from the terminal.
            productCode = "IN-MEMORY-TERMINAL";
            return true;
        }

        public bool PlayVoiceByIndex(int index)
        {
            if (!Ready()) return false;
            if (index < 0 || index >= Voices) return Done(false, MissingParameter);
            LastVoice = index;
            return true;
        }

        public bool WriteLCD(int row, int column, string text)
        {
            if (!Ready()) return false;
            if (row < 0 || column < 0 || text == null) return Done(false, MissingParameter);
            string line;
            LcdRows.TryGetValue(row, out line);
            line = (line ?? "").PadRight(column);
            LcdRows[row] = line.Substring(0, column) + text + (line.Length > column + text.Length ? line.Substring(column + text.Length) : "");
            return true;
        }

        public bool ClearLCD()
        {
            if (!Ready()) return false;
            LcdRows.Clear();
            return true;
        }

        public bool ACUnlock(int machineNumber, int delay)
        {
            if (!Ready()) return false;
            _unlockDelay = delay;
            DoorOpenUntil = DateTime.Now.AddSeconds(delay);
            return true;
        }

        public bool ClearKeeperData(int machineNumber)
        {
            if (!Ready()) return false;
            Users.Clear();
            Log.Clear();
            return true;
        }

        public bool ClearAdministrators(int machineNumber)
        {
            if (!Ready()) return false;
            Users.ForEach(u => u.Privilege = 0);
            return true;
        }
        #endregion

        #region Attendance log
        public bool ReadAllGLogData(int machineNumber) { return ReadGeneralLogData(machineNumber); }

        public bool ReadGeneralLogData(int machineNumber)
        {
            if (!Ready()) return false;
            _logCursor = 0;
            return true;
        }

        public bool SSR_GetGeneralLogData(int machineNumber, out string enrollNumber, out int verifyMode, out int inOutMode, out int year, out int month, out int day, out int hour, out int minute, out int second, ref int workCode)
        {
            enrollNumber = "";
            verifyMode = inOutMode = year = month = day = hour = minute = second = 0;
            if (!Ready()) return false;
            if (_logCursor < 0 || _logCursor >= Log.Count) return Done(false, DataArrayEnd);
            TerminalLogRecord record = Log[_logCursor++];
            enrollNumber = record.EnrollNumber;
            verifyMode = record.VerifyMethod;
            inOutMode = record.AttState;
            year = record.Time.Year; month = record.Time.Month; day = record.Time.Day;
            hour = record.Time.Hour; minute = record.Time.Minute; second = record.Time.Second;
            workCode = record.WorkCode;
            return true;
        }

        public bool ClearGLog(int machineNumber)
        {
            if (!Ready()) return false;
            Log.Clear();
            return true;
        }

        // Deletes the records stamped from startTime to endTime, both "yyyy-MM-dd HH:mm:ss" and inclusive.
        public bool DeleteAttlogBetweenTheDate(int machineNumber, string startTime, string endTime)
        {
            if (!Ready()) return false;
            DateTime start, end;
            if (!DateTime.TryParseExact(startTime, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out start) || !DateTime.TryParseExact(endTime, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out end))
                return Done(false, MissingParameter);
            Log.RemoveAll(r => r.Time >= start && r.Time <= end);
            return true;
        }
        #endregion

        #region Users and templates
        public bool SetStrCardNumber(string cardNumber)
        {
            if (!Ready()) return false;
            _nextCard = cardNumber;
            return true;
        }

        public bool SSR_SetUserInfo(int machineNumber, string enrollNumber, string name, string password, int privilege, bool enabled)
        {
            if (!Ready()) return false;
            if (String.IsNullOrEmpty(enrollNumber)) return Done(false, MissingParameter);
            TerminalUser user = FindUser(enrollNumber);
            if (user == null) Users.Add(user = new TerminalUser { EnrollNumber = enrollNumber });
            user.Name = name;
            user.Password = password;
            user.Privilege = privilege;
            user.Enabled = enabled;
            user.Card = _nextCard ?? user.Card;
            _nextCard = null;
            return true;
        }

        public bool ReadAllUserID(int machineNumber)
        {
            if (!Ready()) return false;
            _userCursor = 0;
            return true;
        }

        /// <summary>
        /// Reads nothing in this stub, where templates are looked up straight in Users; the SDK
        /// loads the terminal's templates into the PC's memory for later reads.
        /// </summary>
        public bool ReadAllTemplate(int machineNumber) { return Ready(); }

        public bool SSR_GetAllUserInfo(int machineNumber, out string enrollNumber, out string name, out string password, out int privilege, out bool enabled)
        {
            enrollNumber = name = password = "";
            privilege = 0;
            enabled = false;
            if (!Ready()) return false;
            if (_userCursor < 0 || _userCursor >= Users.Count) return Done(false, DataArrayEnd);
            _lastReadUser = Users[_userCursor++];
            enrollNumber = _lastReadUser.EnrollNumber;
            name = _lastReadUser.Name;
            password = _lastReadUser.Password;
            privilege = _lastReadUser.Privilege;
            enabled = _lastReadUser.Enabled;
            return true;
        }

        public bool GetStrCardNumber(out string cardNumber)
        {
            cardNumber = "";
            if (!Ready()) return false;
            if (_lastReadUser == null) return Done(false, NotFound);
            cardNumber = _lastReadUser.Card;
            return true;
        }

        public bool SSR_EnableUser(int machineNumber, string enrollNumber, bool enable)
        {
            return Change(enrollNumber, u => u.Enabled = enable);
        }

        public bool SetUserGroup(int machineNumber, int enrollNumber, int group)
        {
            return Change(enrollNumber.ToString(), u => u.Group = group);
        }

        public bool SetUserTZStr(int machineNumber, int enrollNumber, string timeZones)
        {
            return Change(enrollNumber.ToString(), u => u.TimeZones = timeZones);
        }

        public bool SSR_DeleteEnrollData(int machineNumber, string enrollNumber, int backupNumber)
        {
            if (!Ready()) return false;
            TerminalUser user = FindUser(enrollNumber);
            if (user == null) return Done(false, NotFound);
            if (backupNumber < 0 || backupNumber > 9) return Users.Remove(user);
            user.TemplateFlags.Remove(backupNumber);
            return Done(user.Templates.Remove(backupNumber), NotFound);
        }

        public bool SetUserTmpExStr(int machineNumber, string enrollNumber, int fingerIndex, int flag, string template)
        {
            if (!SSR_SetUserTmpStr(machineNumber, enrollNumber, fingerIndex, template)) return false;
            FindUser(enrollNumber).TemplateFlags[fingerIndex] = flag;
            return true;
        }

        public bool SSR_SetUserTmpStr(int machineNumber, string enrollNumber, int fingerIndex, string template)
        {
            if (!Ready()) return false;
            if (fingerIndex < 0 || fingerIndex > 9 || String.IsNullOrEmpty(template)) return Done(false, MissingParameter);
            return Change(enrollNumber, u => { u.Templates[fingerIndex] = template; u.TemplateFlags[fingerIndex] = 1; });
        }

        public bool GetUserTmpExStr(int machineNumber, string enrollNumber, int fingerIndex, out int flag, out string template, out int length)
        {
            flag = 0;
            if (!SSR_GetUserTmpStr(machineNumber, enrollNumber, fingerIndex, out template, out length)) return false;
            flag = FindUser(enrollNumber).TemplateFlags[fingerIndex];
            return true;
        }

        public bool SSR_GetUserTmpStr(int machineNumber, string enrollNumber, int fingerIndex, out string template, out int length)
        {
            template = "";
            length = 0;
            if (!Ready()) return false;
            TerminalUser user = FindUser(enrollNumber);
            if (user == null || !user.Templates.TryGetValue(fingerIndex, out template))
            {
                template = "";
                return Done(false, NotFound);
            }
            length = template.Length;
            return true;
        }
        #endregion

        #region Access control and work codes
        public bool SetTZInfo(int machineNumber, int index, string timeZone)
        {
            if (!Ready()) return false;
            if (index < 1 || timeZone == null || timeZone.Length != 56 || !timeZone.All(char.IsDigit)) return Done(false, MissingParameter);
            TimeZones[index] = timeZone;
            return true;
        }

        public bool SetGroupTZStr(int machineNumber, int group, string timeZones)
        {
            if (!Ready()) return false;
            GroupTimeZones[group] = timeZones;
            return true;
        }

        public bool SSR_SetWorkCode(int workCodeId, string name)
        {
            if (!Ready()) return false;
            WorkCodes[workCodeId] = name;
            return true;
        }

        public bool SSR_GetWorkCode(int workCodeId, out string name)
        {
            name = "";
            if (!Ready()) return false;
            bool found = WorkCodes.TryGetValue(workCodeId, out name);
            name = name ?? "";
            return Done(found, NotFound);
        }

        public bool SSR_DeleteWorkCode(int workCodeId)
        {
            return Ready() && Done(WorkCodes.Remove(workCodeId), NotFound);
        }

        public bool SSR_ClearWorkCode()
        {
            if (!Ready()) return false;
            WorkCodes.Clear();
            return true;
        }
        #endregion

        // Records the result of a call for GetLastError and gives it back.
        private bool Done(bool ok, int error)
        {
            _lastError = ok ? Ok : error;
            return ok;
        }

        // Every terminal call first checks the connection.
        private bool Ready()
        {
            if (_callsBeforeLinkLoss >= 0 && _callsBeforeLinkLoss-- == 0) Drop();
            return Done(Connected, NotConnected);
        }

        private bool Drop()
        {
            if (!Connected) return true;
            Connected = false;
            OnDisConnected?.Invoke(this, EventArgs.Empty);
            return true;
        }

        private void Queue(Action raise)
        {
            _realtime.Enqueue(raise);
        }

        private TerminalUser FindUser(string enrollNumber)
        {
            return Users.Find(u => u.EnrollNumber == enrollNumber);
        }

        private bool Change(string enrollNumber, Action<TerminalUser> change)
        {
            if (!Ready()) return false;
            TerminalUser user = FindUser(enrollNumber);
            if (user == null) return Done(false, NotFound);
            change(user);
            return true;
        }

        private void EndEnrollment(int result, int templateLength)
        {
            int enrollNumber, finger = _enrollFinger;
            int.TryParse(_enrollUser.EnrollNumber, out enrollNumber);
            _enrollUser = null;
            Queue(() => OnEnrollFinger?.Invoke(this, new _IZKEMEvents_OnEnrollFingerEvent { enrollNumber = enrollNumber, fingerIndex = finger, actionResult = result, templateLength = templateLength }));
        }
    }
}
