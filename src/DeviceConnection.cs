/*
 * Defines the abstract base that every terminal connector derives from. It holds the terminal's
 * id, name, address, port, password and machine number, a LastError code, and the delegate fields
 * through which a connector notifies its caller. Every operation on the terminal is an abstract
 * member, so a concrete connector implements each one. Most of these members report success as a
 * bool, and some hand data back in a DataTable or a String. GetStringFromLastError turns the
 * stored LastError value into its name, and two settable properties keep the summer-time hour
 * offsets.
 */
using System;
using System.Collections;
using System.Data;

namespace DeviceConnections
{
    /// <summary>
    /// Base of every terminal connector: keeps the terminal's settings, the last error, and the
    /// notifications that a connector raises to its caller.
    /// </summary>
    public abstract class DeviceConnection
    {
        /// <summary>
        /// Names follow the operations in capitals (SETUSERINFO for SetUserInfo, GETWORKCODE for
        /// getWorkCode), with NONE for no error; _lastError holds one of these values.
        /// </summary>
        public enum LastError
        {
            NONE, CONNECTETHERNET, CONNECTCOM, DISCONNECT, CHECKCONNECTTEEE, ENABLEDEVICE, RESTART, CLEARADMINISTRATORS, CLEARLOG, CLEARALLDATA, SETDEVICETIME, CANCELOPERATION, STARTIDENTIFYMODE, STARTENROLL, SETENROLLDATA, SETUSERINFO, GETALLUSERINFO, GETDEVICEINFO, FIRMWAREVERSION, PRODUCTCODE, BEEP, PLAYSOUND, CLEARLCD, WRITETOLCD, GETDEVICESTATUS, GETGENERALLOGDATA, DELETEENROLLDATA, GETENROLLDATASTR, UNLOCK, SETUSERTZ, SETACCESSPERIODOFTIME, GETWORKCODE, SETWORKCODE, DELETEWORKCODE
        }

        protected String _idDevice;
        protected String _name;
        protected String _ip;
        protected Int32 _port;
        /// <summary>
        /// Numeric password taken from the constructor's password argument.
        /// </summary>
        protected Int32 _password;
        protected Int32 _machineNumber;
        /// <summary>
        /// The constructor does not set this, so it starts false until a derived connector changes
        /// it.
        /// </summary>
        protected bool _connected;
        /// <summary>
        /// Starts at NONE, so GetStringFromLastError gives "NONE" until a connector stores another
        /// value.
        /// </summary>
        protected LastError _lastError = LastError.NONE;
        /// <summary>
        /// Starts empty rather than null, so it can be concatenated or compared without a null
        /// check.
        /// </summary>
        protected String _lastErrorString = String.Empty;
        protected DevicesType _deviceType;
        protected TimeTrackDevicesType _timeTrackDeviceType;
        protected int _timerBufferInterval;
        protected Hashtable _kspIdDevRelations;

        // Notifications raised by the connector; each starts with an empty handler, so raising one
        // that nobody subscribed to does nothing.
        public EventHandler<DeviceConnVerifyEventArgs> UserVerify = delegate { };
        /// <summary>
        /// These are public fields, not events, so outside code can also invoke them or replace
        /// them with =; such an assignment drops the empty starting handler and every earlier
        /// subscriber.
        /// </summary>
        public EventHandler<DeviceConnNotVerifyEventArgs> UserNotVerify = delegate { };
        public EventHandler<FingerEventArgs> FingerOnDevice = delegate { };
        public EventHandler<EnrollFingerEventArgs> EnrollFingerDevice = delegate { };
        public EventHandler<RFIDCardVerifyEventArgs> RFIDCardVerify = delegate { };
        public EventHandler<DeviceConnErrorEventArgs> ErrorConnectingDevice = delegate { };
        /// <summary>
        /// ConnectedDevice and DisconnectedDevice carry a plain String as their argument instead of
        /// an EventArgs subclass.
        /// </summary>
        public EventHandler<String> ConnectedDevice = delegate { };
        public EventHandler<String> DisconnectedDevice = delegate { };

        /// <summary>
        /// Of its twenty-six arguments, this constructor stores the id, name, address, port,
        /// password and machine number in fields and the two summer-time values in properties.
        /// </summary>
        protected DeviceConnection(String idDevice, String name, String location, Int32 password, String ip, Int32 port, Boolean enable, Int32 machineNumber, Boolean timeDevice, Boolean accessDevice, Boolean isAdms, PushServer.PushServer pushServer, String serialNumber, bool deleteMovimentsAfterImport, bool isIntegrated, bool needCardConversion, bool needSentTwoCards, int numberToAddTwoCards, bool useGroups, int addHoursInDaylightSavings, int deviceTimeZone, int valueAddInSummerTime, bool timeAndAccessMovementDefinedInDevice, bool exclusiveTaskDevice, int secondsToIgnoreMovementsFromIntegrationDevice, bool realTimeMovs)
        {
            _idDevice = idDevice;
            _name = name;
            _ip = ip;
            _port = port;
            _password = password;
            _machineNumber = machineNumber;
            // Set through the properties' public setters, so a caller can change both offsets
            // after construction.
            AddHoursInDaylightSavings = addHoursInDaylightSavings;
            ValueAddInSummerTime = valueAddInSummerTime;
        }

        /// <summary>Hours added to a log record whose date falls in local summer time.</summary>
        public int AddHoursInDaylightSavings { get; set; }

        /// <summary>Hours added to the time sent to the terminal while local summer time is on.</summary>
        public int ValueAddInSummerTime { get; set; }

        /// <summary>
        /// Enum.ToString gives the member's name, so a stored SETWORKCODE comes back as
        /// "SETWORKCODE".
        /// </summary>
        public String GetStringFromLastError()
        {
            return _lastError.ToString();
        }

        /// <summary>
        /// Writes straight to the console, with no timestamp or level.
        /// </summary>
        public void LogMessage(String message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Appends exception.Message directly to message with no separator, so "Read failed: " plus
        /// "Timeout" prints "Read failed: Timeout"; a null exception throws NullReferenceException.
        /// </summary>
        public void LogMessage(String message, Exception exception)
        {
            Console.WriteLine(message + exception.Message);
        }

        /// <summary>
        /// Every member from here down is abstract, so a concrete connector must implement each
        /// one, including those its terminal has no use for.
        /// </summary>
        public abstract bool CheckConnection();
        public abstract bool ConnectEthernet();
        public abstract bool ConnectCOM();
        public abstract bool Disconnect();
        public abstract bool EnableDevice(bool enable);
        public abstract bool Restart();
        public abstract bool ClearAdministrators();
        public abstract bool ClearLog(bool byPeriod, DateTime startDate, DateTime endDate);
        public abstract bool ClearAllData();
        public abstract bool SetDeviceTime(int timeZoneGMT);
        public abstract bool CancelOperation();
        public abstract bool StartIdentifyMode();
        public abstract bool StartEnroll(int userId, int fingerID);
        /// <summary>
        /// The three SetEnrollData overloads each extend the one before by one parameter: first
        /// templateBytes, then versionFingerPrint, whose values VersionFingerPrintZK names as 9 and
        /// 10.
        /// </summary>
        public abstract bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword);
        public abstract bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes);
        public abstract bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes, int versionFingerPrint);
        /// <summary>
        /// The two SetUserInfo overloads differ by hasAccess and group, which the longer one takes
        /// between the card number and the times; Program calls both.
        /// </summary>
        public abstract bool SetUserInfo(int dwEnrollNumber, string name, string password, int privilege, bool enabled, string RFIDCardnumber, string startTime, string endTime);
        public abstract bool SetFace(int machineNumber, int dwEnrollNumber, int faceIndex, string strFaceData, int length);
        public abstract bool SetUserInfo(int dwEnrollNumber, string name, string password, int privilege, bool enabled, string RFIDCardnumber, bool hasAccess, string group, string startTime, string endTime);
        /// <summary>
        /// AccessUtils.GenerateUserInformationTable builds a user table whose Fingers, Faces and
        /// Palms columns hold nested DataTables, matching the three flags of the second overload.
        /// </summary>
        public abstract DataTable GetAllUserInfo();
        public abstract DataTable GetAllUserInfo(bool getFingerPrints, bool getFaces, bool getPalm);
        public abstract int GetDeviceInfo(int dwInfo);
        public abstract string FirmwareVersion();
        public abstract string ProductCode();
        public abstract bool Beep(int delayMS);
        public abstract bool PlaySound(int index);
        public abstract bool ClearLCD();
        public abstract bool WriteToLCD(int row, int col, string text);
        public abstract int GetDeviceStatus(int dwInfo);
        /// <summary>
        /// AccessUtils.GenerateGeneralLogTable builds a table with EnrollNumber, VerifyMode,
        /// InOutMode, WorkCode, Date, CardNumber and DoorNumber columns, which Program reads by
        /// name; Program treats a null result as failure.
        /// </summary>
        public abstract DataTable GetGeneralLogData(bool byPeriod, DateTime startDate, DateTime endDate);
        public abstract Boolean DeleteEnrollData(int dwEnrollnumber, int dwBackupNumber);
        public abstract DataTable GetEnrollDataStr(int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber);
        public abstract Boolean RefreshData();
        public abstract bool ReleaseMovimentsOnBuffer();
        public abstract bool StartRealTimeReads();
        public abstract bool StopRealTimeReads();
        public abstract bool RemoveIDFromHashTable(String key);
        public abstract bool UnlockDoor(int delay, int doorNumber);
        /// <summary>
        /// timeZoneIds is an untyped ArrayList, so the type of its elements is left to each
        /// implementation.
        /// </summary>
        public abstract bool SetUserTZ(int enrollNumber, ArrayList timeZoneIds);
        public abstract bool EnableUser(int enrollNumber, bool enable);
        public abstract bool SetUserGroup(int enrollNumber, string idGroup, int userGroup);
        public abstract bool SetGroupTZ(int groupId, ArrayList timeZoneIds);
        /// <summary>
        /// DayScheduleBlock.GetTZStringZK takes a Hashtable of the same name, keyed by DayOfWeek
        /// with DayScheduleBlock values. It turns one block of that table into 56 digits, eight per
        /// day from Sunday, for example 08001200 for 08:00 to 12:00.
        /// </summary>
        public abstract bool SetTZInfo(int timeZoneNumber, Hashtable weekTimeZone);
        public abstract String ReadFingerPrint();
        public abstract DataTable ReadFingerPrintZKUSBv10();
        public abstract bool SwitchRelay(string idDevice, int doorNumber, Boolean activate);
        public abstract Boolean InitSDK();
        /// <summary>
        /// Takes three start and stop pairs as plain DateTime values, unlike DayScheduleBlock,
        /// whose nullable times let a block stay unset.
        /// </summary>
        public abstract bool SetAccessPeriodOfTime(DateTime startTime1, DateTime stopTime1, DateTime startTime2, DateTime stopTime2, DateTime startTime3, DateTime stopTime3);
        /// <summary>
        /// Of the three SetCompleteUserInfo overloads, the second adds scheduleGroup. The third
        /// keeps scheduleGroup but takes the card number as a string instead of a uint and calls
        /// the custom id cardCustomID.
        /// </summary>
        public abstract Boolean SetCompleteUserInfo(int enrollNumber, String name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, Byte[] templates, int rfidCustomID, byte[] faceTemplates);
        public abstract bool SetCompleteUserInfo(int enrollNumber, String name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, Byte[] templates, int rfidCustomID, int scheduleGroup, byte[] faceTemplates);
        public abstract bool SetCompleteUserInfo(int enrollNumber, String name, int password, bool enabled, int privilege, string RFIDCardnumber, int numberOfFingers, Byte[] templates, int cardCustomID, int scheduleGroup, byte[] faceTemplates);
        public abstract DataTable GetNewRecords();
        public abstract bool Restart(String idDevice);
        /// <summary>
        /// This UnlockDoor overload adds the device id and manualClosing to the delay and door
        /// number of the earlier one.
        /// </summary>
        public abstract bool UnlockDoor(String idDevice, int delay, int doorNumber, Boolean manualClosing);
        public abstract bool ReadCard();
        /// <summary>
        /// Seven days of three slots each (Sun1 to Sat3), then three holiday types of three slots
        /// each, so thirty ints follow the id.
        /// </summary>
        public abstract bool SetTimeZone(String idTimeZone, int Sun1, int Sun2, int Sun3, int Mon1, int Mon2, int Mon3, int Tue1, int Tue2, int Tue3, int Wed1, int Wed2, int Wed3, int Thu1, int Thu2, int Thu3, int Fri1, int Fri2, int Fri3, int Sat1, int Sat2, int Sat3, int Hol1Time1, int Hol1Time2, int Hol1Time3, int Hol2Time1, int Hol2Time2, int Hol2Time3, int Hol3Time1, int Hol3Time2, int Hol3Time3);
        public abstract bool SetUserAuthorize(String idEmployee, String idTimeZone, int AuthorizeDoorId);
        /// <summary>
        /// The work-code members return String rather than bool; Program prints setWorkCode's
        /// result as it comes and reads the name back with getWorkCode.
        /// </summary>
        public abstract String getWorkCode(String workCodeId);
        public abstract String setWorkCode(String workCodeId, String workCodeName);
        public abstract String deleteWorkCode(String workCodeId);
        public abstract String ReadTag();
        public abstract bool WriteTag(string tagNumber);
        public abstract Byte[] StartEnrollWithReturn(int userId, int fingerID);
        public abstract String ReadCardWithReturn();
        public abstract String ReadSystemInfo();
        public abstract String ReadConfig();
        public abstract Boolean SetConfigurations(Boolean dhcp, Boolean useServer, Boolean syncTime, String ipAddress, String gateway, String subnetMask, String serverIP, String port);
        public abstract Boolean setInbioMultiCard(String index, String doorId, String group1, String group2, String group3, String group4, String group5);
        public abstract Boolean deleteInbioMultiCard(String index, String group);
        public abstract bool SetPalm(int machineNumber, int dwEnrollNumber, int index, string template);
        /// <summary>
        /// This is the only member with an out parameter: strResult carries reply text alongside
        /// the bool.
        /// </summary>
        public abstract bool InbioData(int type, string tableName, string data, string filter, string options, out string strResult);
        public abstract bool SendInbioInformation();
        public abstract String ScreenShot(String path);
        public abstract bool SendTextLedPanel(int window, string text, string color, int font);
        public abstract bool SendStaticTextLedPanel(int window, string text, string color, int font, int width, int height);
        public abstract bool SendPictureLedPanel(int window, int width, int height, string picture);
        public abstract bool SupremaRemoveDoor();
        public abstract bool SupremaAddDoor(string doorName, int timeout, int relay, int doorPort, int doorSwitchType);
        public abstract bool SupremaAuthConfig(string authMode, bool useServerMatching, bool useFullAccess, int authTimeout);
    }
}
