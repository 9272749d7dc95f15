// Example: drives a terminal through the connector. Usage: Example.exe [address] [port]
using System;
using System.Data;
using DeviceConnections;
using Connector = ZkIClockConnectorForm.ZkIClockConnectorForm;

class Program
{
    static void Main(string[] args)
    {
        // With no arguments the example targets the local machine on port 4370. A non-numeric
        // second argument makes int.Parse throw FormatException before any connection is tried.
        string ip = args.Length > 0 ? args[0] : "127.0.0.1";
        int port = args.Length > 1 ? int.Parse(args[1]) : 4370;
        // Twenty-six positional arguments that match, in count, order and type, the parameters of
        // DeviceConnection's constructor.
        Connector terminal = new Connector("1", "Front door", "Lobby", 0, ip, port, true, 1, true, true, false, null, "", false, false, false, false, 0, false, 0, 0, 0, false, false, 0, true);
        // ErrorConnectingDevice is a plain delegate field, so += adds this handler to the empty
        // one it starts with.
        terminal.ErrorConnectingDevice += (sender, e) => Console.WriteLine("Terminal error: " + e.Error);

        // Every later call needs the link, so the example stops here when ConnectEthernet reports
        // false.
        if (!terminal.ConnectEthernet())
        {
            Console.WriteLine("Could not connect to " + ip + ":" + port);
            return;
        }
        Console.WriteLine("Connected to " + ip + ":" + port);

        // The eight-argument SetUserInfo takes start and end times; the ten-argument one on the
        // next line also takes hasAccess (true) and a group (empty) before them.
        Report("Write user 1", terminal.SetUserInfo(1, "Ana Silva", "1234", 0, true, "1001", "", ""));
        Report("Write user 2", terminal.SetUserInfo(2, "Rui Costa", "", 0, true, "1002", true, "", "", ""));

        // The three false flags leave out fingerprints, faces and palms. A null table marks
        // failure, and the columns read below are those that GenerateUserInformationTable defines.
        DataTable users = terminal.GetAllUserInfo(false, false, false);
        if (users == null)
            Console.WriteLine("Reading the users failed");
        else
            foreach (DataRow user in users.Rows)
                Console.WriteLine("User " + user["EnrollNumber"] + ": " + user["Name"] + ", card " + user["RFIDCardNumber"] + ", enabled " + user["Enabled"]);

        // setWorkCode and getWorkCode return strings, which are printed as they come.
        Console.WriteLine("Set work code 1: " + terminal.setWorkCode("1", "Overtime"));
        Console.WriteLine("Work code 1 reads back: " + terminal.getWorkCode("1"));

        // Each row read below has the columns that AccessUtils.GenerateGeneralLogTable defines.
        DataTable log = terminal.GetGeneralLogData(false, DateTime.Now, DateTime.Now);
        if (log == null)
            Console.WriteLine("Reading the attendance log failed");
        else
        {
            Console.WriteLine("Attendance records: " + log.Rows.Count);
            foreach (DataRow record in log.Rows)
                Console.WriteLine("  user " + record["EnrollNumber"] + " at " + record["Date"] + ", state " + record["InOutMode"] + ", work code " + record["WorkCode"]);
        }

        Report("Disconnect", terminal.Disconnect());
    }

    static void Report(string call, bool done)
    {
        Console.WriteLine(call + (done ? ": done" : ": failed"));
    }
}
