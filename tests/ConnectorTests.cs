/*
 * Exercises the ZK iClock connector end to end through xUnit facts. Each test builds a connector
 * with NewConnector or Connected and drives its axCZKEM1 control to make punches, finger
 * placements, card reads and clock changes. It then checks the connector's return values, the
 * events it raises and the DataTables it reads back. Errors reported through ErrorConnectingDevice
 * collect in _errors, so a test can assert which operation name was reported, or that none was.
 * Reads that may hang after a lost link run through Ends with a ten second limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using AccessUtils;
using DeviceConnections;
using Xunit;
using Connector = ZkIClockConnectorForm.ZkIClockConnectorForm;

// Every test drives the connector as its constructor joins it: its form and the form's control,
// which is the terminal stand-in from stubs/. The stand-in's Verify, PlaceFinger, ShowCard and
// SetCommKeyAtMenu play the person at the terminal.
public class ConnectorTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each fact, so this list starts empty in every
    /// test and only holds errors from connectors that test built.
    /// </summary>
    private readonly List<string> _errors = new List<string>();

    /// <summary>
    /// Only ip, password and the daylight-savings hour count vary between tests. The first argument
    /// "7" is the id that the connect, disconnect and verify events carry, as
    /// ConnectsAndDisconnects and the punch test check.
    /// </summary>
    private Connector NewConnector(string ip = "127.0.0.1", int password = 0, int addHoursInDaylightSavings = 0)
    {
        Connector connector = new Connector("7", "Front door", "Lobby", password, ip, 4370, true, 1, true, true, false, null, "", false, false, false, false, 0, false, addHoursInDaylightSavings, 0, 0, false, false, 0, true);
        // Subscribed before any call, so even a failing first connect is recorded.
        connector.ErrorConnectingDevice += (sender, e) => _errors.Add(e.Error);
        return connector;
    }

    /// <summary>
    /// Fails the calling test at once if the Ethernet connect does not succeed, so later asserts
    /// only run against a linked terminal.
    /// </summary>
    private Connector Connected(int addHoursInDaylightSavings = 0)
    {
        Connector connector = NewConnector(addHoursInDaylightSavings: addHoursInDaylightSavings);
        Assert.True(connector.ConnectEthernet());
        return connector;
    }

    private static DataTable Log(Connector connector)
    {
        // The tests use this as a whole-log read: with false first, the two DateTime.Now bounds do
        // not narrow the result, as the two-punch log in ReadsAndClearsTheAttendanceLog shows.
        return connector.GetGeneralLogData(false, DateTime.Now, DateTime.Now);
    }

    // Runs a read that must end, even when the terminal fails partway through it.
    private static T Ends<T>(Func<T> read)
    {
        // Task.Run moves the read off the test thread, so a read that never returns cannot hang
        // the run: Wait gives false after 10000 ms and the assertion fails instead. task.Result
        // rethrows an exception from the read wrapped in AggregateException.
        Task<T> task = Task.Run(read);
        Assert.True(task.Wait(10000), "the read did not end");
        return task.Result;
    }

    private static void AssertNear(DateTime expected, object actual)
    {
        // Allows five seconds either side because the punch and the read happen at slightly
        // different moments; the cast throws if the column holds no DateTime.
        Assert.InRange((DateTime)actual, expected.AddSeconds(-5), expected.AddSeconds(5));
    }

    [Fact]
    public void ConnectsAndDisconnects()
    {
        Connector connector = NewConnector();
        List<string> connected = new List<string>(), disconnected = new List<string>();
        connector.ConnectedDevice += (sender, id) => connected.Add(id);
        connector.DisconnectedDevice += (sender, id) => disconnected.Add(id);

        Assert.True(connector.ConnectEthernet());
        // ConnectedDevice fires exactly once, with the constructor's device id.
        Assert.Equal(new[] { "7" }, connected);
        Assert.True(connector.CheckConnection());
        Assert.True(connector.Disconnect());
        Assert.Equal(new[] { "7" }, disconnected);
        Assert.False(connector.CheckConnection());

        // An address with only three parts makes the connect return false.
        Assert.False(NewConnector(ip: "127.0.0").ConnectEthernet());
        Connector wrongKey = NewConnector(password: 1234);
        // Sets the key on the terminal side: a connector built with password 1234 then fails, and
        // one built with the same 4321 succeeds.
        wrongKey.axCZKEM1.SetCommKeyAtMenu(4321);
        Assert.False(wrongKey.ConnectEthernet());
        Connector sharedKey = NewConnector(password: 4321);
        sharedKey.axCZKEM1.SetCommKeyAtMenu(4321);
        Assert.True(sharedKey.ConnectEthernet());
    }

    [Fact]
    public void ReportsPunchesMadeWhileConnectedOnCheckConnect()
    {
        Connector connector = Connected();
        connector.SetUserInfo(5, "Ana", "", 0, true, "", "", "");
        connector.Disconnect();
        List<DeviceConnVerifyEventArgs> verified = new List<DeviceConnVerifyEventArgs>();
        connector.UserVerify += (sender, e) => verified.Add(e);

        // Made while disconnected, so this punch is never reported; only the one after
        // reconnecting arrives.
        connector.axCZKEM1.Verify("5", 1, 0, 0);
        Assert.True(connector.ConnectEthernet());
        connector.axCZKEM1.Verify("5", 15, 2, 3);
        // Verify events stay pending until CheckConnect runs, so nothing has arrived yet.
        Assert.Empty(verified);
        Assert.True(connector.CheckConnect());

        DeviceConnVerifyEventArgs punch = Assert.Single(verified);
        // The work code 3 comes back as the string "3", while the user id, verify method and state
        // stay numbers.
        Assert.Equal(new object[] { "7", 5, 15, 2, "3" }, new object[] { punch.IdDevice, punch.UserId, punch.VerifyMethod, punch.AttState, punch.WorkCode });
        AssertNear(DateTime.Now, punch.Date);
    }

    [Fact]
    public void RelaysTerminalEvents()
    {
        Connector connector = Connected();
        int notVerified = 0;
        List<int> scores = new List<int>();
        List<uint> cards = new List<uint>();
        connector.UserNotVerify += (sender, e) => notVerified++;
        connector.FingerOnDevice += (sender, e) => scores.Add(e.Score);
        connector.RFIDCardVerify += (sender, e) => cards.Add(e.CardNumber);

        // User 99 was never enrolled, so this verify counts once as not verified.
        connector.axCZKEM1.Verify("99", 1, 0, 0);
        connector.axCZKEM1.PlaceFinger(77);
        connector.axCZKEM1.ShowCard(123456);
        // A card number above int.MaxValue is passed as its unchecked int bits, and RFIDCardVerify
        // must give it back as the uint 3000000000.
        connector.axCZKEM1.ShowCard(unchecked((int)3000000000u));
        // All four pending events are delivered here.
        connector.CheckConnect();

        Assert.Equal(1, notVerified);
        Assert.Equal(new[] { 77 }, scores);
        Assert.Equal(new uint[] { 123456, 3000000000u }, cards);
    }

    [Fact]
    public void EnrollsFingerprints()
    {
        Connector connector = Connected();
        connector.SetUserInfo(3, "Rui", "", 0, true, "", "", "");
        List<EnrollFingerEventArgs> results = new List<EnrollFingerEventArgs>();
        connector.EnrollFingerDevice += (sender, e) => results.Add(e);

        // The first enroll of finger 6 succeeds and the second is reported as repeated. Finger 7
        // is cancelled. Finger 8, followed by identify mode, yields no fourth result.
        Assert.True(connector.StartEnroll(3, 6));
        connector.axCZKEM1.PlaceFinger(90);
        connector.StartEnroll(3, 6);
        connector.axCZKEM1.PlaceFinger(90);
        connector.StartEnroll(3, 7);
        Assert.True(connector.CancelOperation());
        connector.StartEnroll(3, 8);
        Assert.True(connector.StartIdentifyMode());
        connector.axCZKEM1.PlaceFinger(90);
        connector.CheckConnect();

        // The Portuguese messages carried in EnrollFingerEventArgs are matched word for word.
        Assert.Equal(new[] { "Impressão digital adicionada com sucesso!", "Impressão digital repetida!", "Operação cancelada no dispositivo." }, results.Select(e => e.Message));
        Assert.Equal(new[] { 3, 6 }, new[] { results[0].EnrollNumber, results[0].FingerIndex });
    }

    [Fact]
    public void WritesAndReadsUsers()
    {
        Connector connector = Connected();
        Assert.True(connector.SetUserInfo(1, "Ana", "1234", 2, true, "1001", "", ""));
        // This overload takes an extra bool after the card number; with false there, Rui reads
        // back disabled.
        Assert.True(connector.SetUserInfo(2, "Rui", "", 0, true, "1002", false, "", "", ""));
        connector.SetEnrollData(1, 0, 0, "TEMPLATE-A", 0);

        DataTable users = connector.GetAllUserInfo();
        Assert.Equal(new object[] { "1", "Ana", "1234", 2, true, "1001", 1 }, Row(users.Rows[0]));
        Assert.Equal(new object[] { "2", "Rui", "", 0, false, "1002", 0 }, Row(users.Rows[1]));
        // With three false arguments the Fingers table stays empty, even for Ana, who has a
        // template.
        Assert.Empty(((DataTable)connector.GetAllUserInfo(false, false, false).Rows[0]["Fingers"]).Rows);

        Assert.True(connector.EnableUser(2, true));
        Assert.True((bool)connector.GetAllUserInfo().Rows[1]["Enabled"]);
        Assert.True(connector.DeleteEnrollData(1, 0));
        // Finger index 12 removes user 2 entirely, while index 0 only drops Ana's template, as the
        // single remaining row shows.
        Assert.True(connector.DeleteEnrollData(2, 12));
        users = connector.GetAllUserInfo();
        Assert.Equal(new object[] { "1", "Ana", "1234", 2, true, "1001", 0 }, Row(Assert.Single(users.Rows.Cast<DataRow>())));

        connector.SetUserInfo(2, "Rui", "", 0, true, "1002", "", "");
        connector.axCZKEM1.LoseLinkAfter(3); // the list, the first user and its card are read
        // After the link drops partway through, the read returns null and the failure is reported
        // once, as GETALLUSERINFO.
        Assert.Null(Ends(() => connector.GetAllUserInfo(false, false, false)));
        Assert.Equal(new[] { "GETALLUSERINFO" }, _errors);
    }

    private static object[] Row(DataRow user)
    {
        // Fingers holds a nested DataTable, of which only the row count is compared.
        return new object[] { user["EnrollNumber"], user["Name"], user["Password"], user["Privilege"], user["Enabled"], user["RFIDCardNumber"], ((DataTable)user["Fingers"]).Rows.Count };
    }

    [Fact]
    public void StoresTemplatesOfBothVersions()
    {
        Connector connector = Connected();
        connector.SetUserInfo(4, "Eva", "", 0, true, "", "", "");

        // The last argument picks the template version, with an empty byte array passed alongside
        // it.
        Assert.True(connector.SetEnrollData(4, 0, 0, "TEMPLATE-10", 0, new byte[0], (int)VersionFingerPrintZK.ID10));
        Assert.True(connector.SetEnrollData(4, 1, 0, "TEMPLATE-9", 0, new byte[0], (int)VersionFingerPrintZK.ID9));

        // The third argument selects the version: 0 returns the ID10 template stored on finger 0,
        // and 1 the ID9 one on finger 1, though both calls pass the same middle 1.
        Assert.Equal("TEMPLATE-10", connector.GetEnrollDataStr(4, 1, 0).Rows[0]["EnrollData"]);
        Assert.Equal("TEMPLATE-9", connector.GetEnrollDataStr(4, 1, 1).Rows[0]["EnrollData"]);
    }

    [Fact]
    public void ReadsAndClearsTheAttendanceLog()
    {
        Connector connector = Connected();
        connector.SetUserInfo(1, "Ana", "", 0, true, "", "", "");
        connector.axCZKEM1.Verify("1", 1, 0, 5);
        connector.axCZKEM1.Verify("1", 15, 1, 0);

        DataTable log = Log(connector);
        // The first four columns are the enroll number as text, the verify method, the state and
        // the work code as text.
        Assert.Equal(new object[] { "1", 1, 0, "5" }, log.Rows[0].ItemArray.Take(4));
        Assert.Equal(new object[] { "1", 15, 1, "0" }, log.Rows[1].ItemArray.Take(4));
        AssertNear(DateTime.Now, log.Rows[0]["Date"]);

        // Returns the same rows as the full read and reports no error.
        DataTable newRecords = connector.GetNewRecords();
        Assert.Empty(_errors);
        Assert.Equal(log.Rows.Cast<DataRow>().Select(r => r.ItemArray), newRecords.Rows.Cast<DataRow>().Select(r => r.ItemArray));

        DateTime yesterday = DateTime.Today.AddDays(-1);
        // Moves the terminal clock back a day, so the next punch is stamped 10:00 yesterday.
        connector.axCZKEM1.SetDeviceTime2(1, yesterday.Year, yesterday.Month, yesterday.Day, 10, 0, 0);
        connector.axCZKEM1.Verify("1", 1, 0, 0);
        // With true, only records in the window are cleared. Midnight to noon yesterday covers the
        // 10:00 punch alone, so the log again equals the earlier two rows.
        Assert.True(connector.ClearLog(true, yesterday, yesterday.AddHours(12)));
        Assert.Equal(log.Rows.Cast<DataRow>().Select(r => r.ItemArray), Log(connector).Rows.Cast<DataRow>().Select(r => r.ItemArray));
        // With false the dates are ignored and every record goes.
        Assert.True(connector.ClearLog(false, DateTime.Now, DateTime.Now));
        Assert.Empty(Log(connector).Rows);

        connector.axCZKEM1.Verify("1", 1, 0, 0);
        connector.axCZKEM1.Verify("1", 1, 0, 0);
        connector.axCZKEM1.LoseLinkAfter(3); // the log is opened twice and its first record read
        // The read gives null, and the failure is reported as GETGENERALLOGDATA.
        Assert.Null(Ends(() => Log(connector)));
        Assert.Equal(new[] { "GETGENERALLOGDATA" }, _errors);
    }

    [Fact]
    public void SetsTheTerminalClock()
    {
        Connector connector = Connected();
        connector.SetUserInfo(1, "Ana", "", 0, true, "", "", "");

        // The two arguments give different clocks. After 3 the punch lands at local now plus three
        // hours minus the base UTC offset, so in a UTC+1 zone it reads as now plus two hours.
        // After 20 it lands at local now.
        Assert.True(connector.SetDeviceTime(3));
        connector.axCZKEM1.Verify("1", 1, 0, 0);
        Assert.True(connector.SetDeviceTime(20));
        connector.axCZKEM1.Verify("1", 1, 0, 0);

        DataTable log = Log(connector);
        AssertNear(DateTime.Now.AddHours(3) - TimeZoneInfo.Local.BaseUtcOffset, log.Rows[0]["Date"]);
        AssertNear(DateTime.Now, log.Rows[1]["Date"]);
    }

    [Fact]
    public void ReadsTheTerminalsInformation()
    {
        Connector connector = Connected();
        connector.SetUserInfo(1, "Ana", "1234", 2, true, "", "", "");
        connector.SetUserInfo(2, "Rui", "", 0, true, "", "", "");
        connector.SetEnrollData(1, 0, 0, "TEMPLATE-A", 0);
        connector.axCZKEM1.Verify("2", 1, 0, 0);

        Assert.Equal(new[] { 1, 2, 1, 1, 1 }, new[] { 1, 2, 3, 4, 5 }.Select(connector.GetDeviceStatus));
        Assert.Equal(1, connector.GetDeviceInfo(2));
        // An unknown info code 99 yields -1, the same value a status read gives when not
        // connected.
        Assert.Equal(-1, connector.GetDeviceInfo(99));
        Assert.Equal("Stand-in 1.0", connector.FirmwareVersion());
        Assert.Equal("IN-MEMORY-TERMINAL", connector.ProductCode());
    }

    [Fact]
    public void ControlsTheTerminal()
    {
        Connector connector = Connected();
        connector.SetUserInfo(1, "Ana", "", 2, true, "", "", "");
        connector.SetUserInfo(2, "Rui", "", 0, true, "", "", "");

        // While the device is disabled Ana's punch is not logged; only Rui's, made after
        // re-enabling, appears.
        Assert.True(connector.EnableDevice(false));
        connector.axCZKEM1.Verify("1", 1, 0, 0);
        Assert.True(connector.EnableDevice(true));
        connector.axCZKEM1.Verify("2", 1, 0, 0);
        Assert.Equal("2", Assert.Single(Log(connector).Rows.Cast<DataRow>())["EnrollNumber"]);

        Assert.True(connector.ClearAdministrators());
        // Ana, enrolled with privilege 2, now reads back 0.
        Assert.Equal(0, connector.GetAllUserInfo().Rows[0]["Privilege"]);
        // Clearing all data also removes the users.
        Assert.True(connector.ClearAllData());
        Assert.Empty(connector.GetAllUserInfo().Rows);

        int disconnected = 0;
        connector.DisconnectedDevice += (sender, id) => disconnected++;
        // A restart counts as a disconnect: one DisconnectedDevice event fires and the link is
        // down afterwards.
        Assert.True(connector.Restart());
        Assert.Equal(1, disconnected);
        Assert.False(connector.CheckConnection());
    }

    [Fact]
    public void GivesFeedbackAtTheTerminal()
    {
        Connector connector = Connected();

        Assert.True(connector.Beep(200));
        Assert.True(connector.PlaySound(3));
        // Sound 99 is refused.
        Assert.False(connector.PlaySound(99));
        Assert.True(connector.WriteToLCD(1, 2, "Hello"));
        // Writing at row 1, column 2 pads the text with two spaces, so "Hello" reads back as "
        // Hello".
        Assert.Equal("  Hello", connector.axCZKEM1.LcdRows[1]);
        Assert.True(connector.ClearLCD());
        Assert.Empty(connector.axCZKEM1.LcdRows);
    }

    [Fact]
    public void SetsAccessControl()
    {
        Connector connector = Connected();
        connector.SetUserInfo(1, "Ana", "", 0, true, "", "", "");
        Hashtable week = new Hashtable();
        // Monday is open from 08:00 to 12:00 and from 13:30 to 17:00.
        week[DayOfWeek.Monday] = new DayScheduleBlock { StartTime1 = DateTime.Today.AddHours(8), StopTime1 = DateTime.Today.AddHours(12), StartTime2 = DateTime.Today.AddHours(13.5), StopTime2 = DateTime.Today.AddHours(17) };
        string closed = "00000000";

        Assert.True(connector.UnlockDoor(5, 1));
        Assert.True(connector.axCZKEM1.DoorOpenUntil > DateTime.Now);
        // SetTZInfo(2, week) fills time zones 4, 5 and 6. Each is seven eight-digit day blocks
        // starting from Sunday, so Monday is the second block. Zone 4 holds the morning slot, zone
        // 5 the afternoon one, and zone 6 stays closed.
        Assert.True(connector.SetTZInfo(2, week));
        Assert.Equal(closed + "08001200" + String.Concat(Enumerable.Repeat(closed, 5)), connector.axCZKEM1.TimeZones[4]);
        Assert.Equal(closed + "13301700" + String.Concat(Enumerable.Repeat(closed, 5)), connector.axCZKEM1.TimeZones[5]);
        Assert.Equal(String.Concat(Enumerable.Repeat(closed, 7)), connector.axCZKEM1.TimeZones[6]);

        Assert.True(connector.SetUserTZ(1, new ArrayList { 1, 2, 3 }));
        Assert.True(connector.SetGroupTZ(2, new ArrayList { 4, 5 }));
        Assert.True(connector.SetUserGroup(1, "2", 2));
        // Time zone lists are stored joined by colons, both per user and per group.
        Assert.Equal(new object[] { "1:2:3", 2, "4:5" }, new object[] { connector.axCZKEM1.Users[0].TimeZones, connector.axCZKEM1.Users[0].Group, connector.axCZKEM1.GroupTimeZones[2] });
        // An id the terminal does not know makes both calls return false.
        Assert.False(connector.SetUserTZ(99, new ArrayList { 1 }));
        Assert.False(connector.SetUserGroup(99, "2", 2));
    }

    [Fact]
    public void KeepsWorkCodes()
    {
        Connector connector = Connected();

        // Each successful work-code call answers with "ok".
        Assert.Equal("ok", connector.setWorkCode("1", "Overtime"));
        Assert.Equal("ok", connector.setWorkCode("2", "Night"));
        Assert.Equal("Overtime", connector.getWorkCode("1"));
        Assert.Equal("ok", connector.deleteWorkCode("1"));
        Assert.NotEqual("Overtime", connector.getWorkCode("1"));
        Assert.Equal("Night", connector.getWorkCode("2"));
        // Deleting "-1" removes every code, so code 2 is gone too.
        Assert.Equal("ok", connector.deleteWorkCode("-1"));
        Assert.NotEqual("Night", connector.getWorkCode("2"));
        // A code that is not numeric reads back as an empty string.
        Assert.Equal("", connector.getWorkCode("night"));
    }

    [Fact]
    public void ReportsOperationsTheTerminalLacks()
    {
        Connector connector = Connected();

        // ConnectCOM and ReadCard both return false and both report CONNECTCOM.
        Assert.False(connector.ConnectCOM());
        Assert.False(connector.ReadCard());
        Assert.Equal(new[] { "CONNECTCOM", "CONNECTCOM" }, _errors);
    }

    [Fact]
    public void FailsWithoutAnExceptionWhileNotConnected()
    {
        Connector connector = NewConnector();

        // Each call gives its failure value (false, -1 or non-empty text) without raising
        // ErrorConnectingDevice.
        Assert.False(connector.CheckConnect());
        Assert.False(connector.Beep(100));
        Assert.Equal(-1, connector.GetDeviceStatus(2));
        Assert.False(connector.SetUserTZ(1, new ArrayList { 1 }));
        Assert.NotEqual("", connector.getWorkCode("1"));
        Assert.Empty(_errors);
    }

    [Fact]
    public void ShiftsRecordsStampedInSummerTime()
    {
        // The shift applies only in a zone that observes daylight saving, so without one the fact
        // stops here rather than failing on dates.
        Assert.True(TimeZoneInfo.Local.SupportsDaylightSavingTime, "run the tests under a time zone with summer time, as the README's command does");
        Connector connector = Connected(addHoursInDaylightSavings: 1);
        connector.SetUserInfo(1, "Ana", "", 0, true, "", "", "");
        // Both times are 10:00 of the current year; the test expects the July date to fall in
        // summer time and the January one not to.
        DateTime summer = new DateTime(DateTime.Now.Year, 7, 15, 10, 0, 0), winter = new DateTime(DateTime.Now.Year, 1, 15, 10, 0, 0);

        connector.axCZKEM1.SetDeviceTime2(1, summer.Year, summer.Month, summer.Day, summer.Hour, summer.Minute, summer.Second);
        connector.axCZKEM1.Verify("1", 1, 0, 0);
        connector.axCZKEM1.SetDeviceTime2(1, winter.Year, winter.Month, winter.Day, winter.Hour, winter.Minute, winter.Second);
        connector.axCZKEM1.Verify("1", 1, 0, 0);

        DataTable log = Log(connector);
        // With one extra hour configured, the July punch reads back as 11:00 and the January one
        // stays at 10:00.
        AssertNear(summer.AddHours(1), log.Rows[0]["Date"]);
        AssertNear(winter, log.Rows[1]["Date"]);
    }
}
