using System;

namespace IXVEVO.CommonTypes.CSI
{
    /// <summary>
    /// This enumeration specifies the status that an engine method or event reports.
    /// </summary>
    public enum ReturnStatusType
    {
        Started,
        FinishedOK,
        FinishedFail,
        FinishedFailError
    }

    /// <summary>
    /// This enumeration specifies the SDI SDK logging levels.  None turns SDK logging off.
    /// </summary>
    public enum SdiSdkLoggingLevel
    {
        None = 0,
        Error = 1,
        Info = 2,
        Verbose = 3
    }

    /// <summary>
    /// This enumeration specifies how network devices are searched for.
    /// </summary>
    public enum DeviceDiscoveryType
    {
        SingleIP,
        MulticastIP,
        HostName,
        HardwareAddress,
        AllDevices
    }

    /// <summary>
    /// This enumeration specifies the kind of a status or completion event.
    /// </summary>
    public enum StatusEventType
    {
        NetworkDeviceDiscoveryStatus
    }

    /// <summary>
    /// Event data that reports the progress of an engine operation.
    /// </summary>
    public class StatusEventData : EventArgs
    {
        /// <summary>
        /// The kind of the event.
        /// </summary>
        public StatusEventType EventType { get; set; }

        /// <summary>
        /// The event's text.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The current status of the operation.
        /// </summary>
        public ReturnStatusType CurrentStatus { get; set; }

        /// <summary>
        /// True if the event reports a critical condition.
        /// </summary>
        public bool IsCritical { get; set; }

        /// <summary>
        /// The name of the engine that fires the event.
        /// </summary>
        public string PDUEngineName { get; set; }

        /// <summary>
        /// The name of the PDU that the event is about.
        /// </summary>
        public string PDUName { get; set; }

        /// <summary>
        /// The priority of the event.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// The number of steps of the operation.
        /// </summary>
        public int NumberOfSteps { get; set; }

        /// <summary>
        /// The step that the operation has reached.
        /// </summary>
        public int CurrentStep { get; set; }
    }

    /// <summary>
    /// Event data that reports the end of an engine operation.
    /// </summary>
    public class CompletionEventData : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="eventType">The kind of the event.</param>
        /// <param name="status">The status that the operation finished with.</param>
        public CompletionEventData(StatusEventType eventType, ReturnStatusType status)
        {
            EventType = eventType;
            Status = status;
        }

        /// <summary>
        /// The kind of the event.
        /// </summary>
        public StatusEventType EventType { get; private set; }

        /// <summary>
        /// The status that the operation finished with.
        /// </summary>
        public ReturnStatusType Status { get; private set; }
    }
}
