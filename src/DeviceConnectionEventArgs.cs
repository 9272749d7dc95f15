/*
 * Defines the argument types carried by DeviceConnection's notification fields.
 * DeviceConnEventArgs holds the reporting terminal's id, name and address. Each subclass adds the
 * details of one kind of notification: an identified user, someone not identified, a finger
 * reading, an enrolment result, a card or an error. Every value is set once in a constructor and
 * has a private setter, so handlers receive read-only data.
 */
using System;

namespace DeviceConnections
{
    /// <summary>The terminal a notification comes from.</summary>
    public class DeviceConnEventArgs : EventArgs
    {
        /// <summary>
        /// Every subclass calls this constructor with the terminal's id, name and address before
        /// setting its own values.
        /// </summary>
        public DeviceConnEventArgs(String idDevice, String name, String ip)
        {
            IdDevice = idDevice;
            Name = name;
            Ip = ip;
        }

        public String IdDevice { get; private set; }
        public String Name { get; private set; }
        public String Ip { get; private set; }
    }

    /// <summary>A user identified at the terminal.</summary>
    public class DeviceConnVerifyEventArgs : DeviceConnEventArgs
    {
        /// <summary>
        /// The first three of the eleven arguments go to the base; the user id is an Int32 here,
        /// while the work code and card number are strings.
        /// </summary>
        public DeviceConnVerifyEventArgs(String idDevice, String name, String ip, Int32 userId, Int32 verifyMethod, DateTime date, Int32 attState, String workCode, String cardNumber, Int32 doorNumber, Int32 eventCode)
            : base(idDevice, name, ip)
        {
            UserId = userId;
            VerifyMethod = verifyMethod;
            Date = date;
            AttState = attState;
            WorkCode = workCode;
            CardNumber = cardNumber;
            DoorNumber = doorNumber;
            EventCode = eventCode;
        }

        public Int32 UserId { get; private set; }
        public Int32 VerifyMethod { get; private set; }
        public DateTime Date { get; private set; }
        public Int32 AttState { get; private set; }
        public String WorkCode { get; private set; }
        public String CardNumber { get; private set; }
        public Int32 DoorNumber { get; private set; }
        public Int32 EventCode { get; private set; }
    }

    /// <summary>Someone the terminal did not identify.</summary>
    public class DeviceConnNotVerifyEventArgs : DeviceConnEventArgs
    {
        public DeviceConnNotVerifyEventArgs(String idDevice, String name, String ip, DateTime date)
            : base(idDevice, name, ip)
        {
            Date = date;
        }

        public DateTime Date { get; private set; }
    }

    /// <summary>A finger placed on the sensor, with the quality score of its reading.</summary>
    public class FingerEventArgs : DeviceConnEventArgs
    {
        public FingerEventArgs(String idDevice, String name, String ip, Int32 score)
            : base(idDevice, name, ip)
        {
            Score = score;
        }

        public Int32 Score { get; private set; }
    }

    /// <summary>The result of a fingerprint enrolment.</summary>
    public class EnrollFingerEventArgs : DeviceConnEventArgs
    {
        /// <summary>
        /// FingerIndex and ActionResult are plain Int32 values rather than the FingerIndex and
        /// ZKErrorResponse enums, so a handler casts them to get those names.
        /// </summary>
        public EnrollFingerEventArgs(String idDevice, String name, String ip, Int32 enrollNumber, Int32 fingerIndex, Int32 templateLength, String message, DateTime date, Int32 actionResult, String template)
            : base(idDevice, name, ip)
        {
            EnrollNumber = enrollNumber;
            FingerIndex = fingerIndex;
            TemplateLength = templateLength;
            Message = message;
            Date = date;
            ActionResult = actionResult;
            Template = template;
        }

        public Int32 EnrollNumber { get; private set; }
        public Int32 FingerIndex { get; private set; }
        public Int32 TemplateLength { get; private set; }
        public String Message { get; private set; }
        public DateTime Date { get; private set; }
        public Int32 ActionResult { get; private set; }
        public String Template { get; private set; }
    }

    /// <summary>A card shown at the terminal.</summary>
    public class RFIDCardVerifyEventArgs : DeviceConnEventArgs
    {
        /// <summary>
        /// CardNumber is a UInt32 here, unlike the String CardNumber of DeviceConnVerifyEventArgs.
        /// </summary>
        public RFIDCardVerifyEventArgs(String idDevice, String name, String ip, UInt32 cardNumber)
            : base(idDevice, name, ip)
        {
            CardNumber = cardNumber;
        }

        public UInt32 CardNumber { get; private set; }
    }

    /// <summary>An operation that failed, with the text of its error.</summary>
    public class DeviceConnErrorEventArgs : DeviceConnEventArgs
    {
        /// <summary>
        /// The caller supplies Date; the constructor does not read the clock.
        /// </summary>
        public DeviceConnErrorEventArgs(String idDevice, String name, String ip, DateTime date, String error)
            : base(idDevice, name, ip)
        {
            Date = date;
            Error = error;
        }

        public DateTime Date { get; private set; }
        public String Error { get; private set; }
    }
}
