// Stand-in for the NI-DAQmx .NET driver and its USB devices, hardware that cannot be had here.
// It reports a USB-6008 (Dev1, ai0 to ai7) and a USB-9211A (Dev2, ai0 and ai1). Every sample of a
// channel is the number that the environment variable DAQMX_STANDIN gives for its physical
// channel, for example "Dev1/ai0=2.9;Dev2/ai0=180", and 0 where none is given. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace NationalInstruments.DAQmx
{
    public enum PhysicalChannelTypes { AI }
    public enum PhysicalChannelAccess { External }
    public enum AIThermocoupleType { B, E, J, K, N, R, S, T }
    public enum AITemperatureUnits { DegreesC }
    public enum AIAutoZeroMode { None }
    public enum AITerminalConfiguration { Rse }
    public enum AIVoltageUnits { Volts }
    public enum SampleClockActiveEdge { Rising }
    public enum SampleQuantityMode { ContinuousSamples }
    public enum TaskAction { Verify }

    public class DaqException : Exception
    {
        public DaqException(string message) : base(message)
        {
        }
    }

    public class DaqSystem
    {
        private static readonly Device[] AllDevices =
        {
            new Device("Dev1", "USB-6008", 8),
            new Device("Dev2", "USB-9211A", 2)
        };

        public static DaqSystem Local { get; } = new DaqSystem();

        public string[] Devices
        {
            get { return AllDevices.Select(d => d.DeviceID).ToArray(); }
        }

        public Device LoadDevice(string deviceName)
        {
            Device device = AllDevices.FirstOrDefault(d => d.DeviceID == deviceName);
            if (device == null)
                throw new DaqException("Device not found: " + deviceName);
            return device;
        }

        public string[] GetPhysicalChannels(PhysicalChannelTypes type, PhysicalChannelAccess access)
        {
            // The type and access arguments are ignored in this stub, which lists the ai channels
            // of both devices; the real driver returns only the channels of the type and access
            // asked for.
            return AllDevices.SelectMany(d => d.Channels).ToArray();
        }

        /// <summary>
        /// The value DAQMX_STANDIN gives for the physical channel, read anew for every sample block.
        /// </summary>
        internal static double ChannelValue(string physicalChannel)
        {
            string setting = Environment.GetEnvironmentVariable("DAQMX_STANDIN") ?? "";
            foreach (string pair in setting.Split(';'))
            {
                string[] parts = pair.Split('=');
                if (parts.Length == 2 && parts[0].Trim() == physicalChannel)
                    return double.Parse(parts[1], CultureInfo.InvariantCulture);
            }
            return 0;
        }
    }

    public class Device
    {
        internal Device(string deviceId, string productType, int channelCount)
        {
            DeviceID = deviceId;
            ProductType = productType;
            Channels = Enumerable.Range(0, channelCount).Select(i => deviceId + "/ai" + i).ToArray();
        }

        public string DeviceID { get; private set; }
        public string ProductType { get; private set; }
        internal string[] Channels { get; private set; }
    }

    public class Task : IDisposable
    {
        public Task(string taskName)
        {
            AIChannels = new AIChannelCollection();
            Timing = new Timing();
            Stream = new DaqStream(this);
        }

        public AIChannelCollection AIChannels { get; private set; }
        public Timing Timing { get; private set; }
        public DaqStream Stream { get; private set; }
        internal bool IsDisposed { get; private set; }

        public void Control(TaskAction action)
        {
            // Verify in this stub only checks that a channel was added and a rate was set; the
            // real driver checks all of the task's settings against the hardware.
            if (AIChannels.Channels.Count == 0)
                throw new DaqException("The task has no channels.");
            if (Timing.SampleRate <= 0)
                throw new DaqException("The sample clock is not configured.");
        }

        /// <summary>
        /// Ends the task's reads: a read still pending never completes.
        /// </summary>
        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    public class AIChannel
    {
        internal AIChannel(string physicalName)
        {
            PhysicalName = physicalName;
        }

        internal string PhysicalName { get; private set; }
        public AIAutoZeroMode AutoZeroMode { get; set; }
    }

    public class AIChannelCollection
    {
        internal List<AIChannel> Channels { get; } = new List<AIChannel>();

        public AIChannel CreateVoltageChannel(string physicalChannelName, string nameToAssignChannel, AITerminalConfiguration terminalConfiguration,
            double minimumValue, double maximumValue, AIVoltageUnits units)
        {
            // This stub ignores the assigned name, terminal configuration, range and units; the
            // real driver applies them to the new channel.
            return Add(physicalChannelName);
        }

        public AIChannel CreateThermocoupleChannel(string physicalChannelName, string nameToAssignChannel, double minimumValue, double maximumValue,
            AIThermocoupleType thermocoupleType, AITemperatureUnits units)
        {
            return Add(physicalChannelName);
        }

        private AIChannel Add(string physicalChannelName)
        {
            if (!DaqSystem.Local.GetPhysicalChannels(PhysicalChannelTypes.AI, PhysicalChannelAccess.External).Contains(physicalChannelName))
                throw new DaqException("Physical channel not found: " + physicalChannelName);
            AIChannel channel = new AIChannel(physicalChannelName);
            Channels.Add(channel);
            return channel;
        }
    }

    public class Timing
    {
        internal double SampleRate { get; private set; }

        public void ConfigureSampleClock(string signalSource, double rate, SampleClockActiveEdge activeEdge, SampleQuantityMode sampleMode, int samplesPerChannel)
        {
            // This stub keeps only the rate; the real driver also applies the clock source, active
            // edge, sample mode and buffer size.
            SampleRate = rate;
        }
    }

    public class DaqStream
    {
        internal DaqStream(Task task)
        {
            Task = task;
        }

        internal Task Task { get; private set; }

        public int ChannelsToRead
        {
            get { return Task.AIChannels.Channels.Count; }
        }
    }

    /// <summary>
    /// Empty in this stub, unlike the real reader, which reads samples from a single channel of a
    /// task's stream.
    /// </summary>
    public class AnalogSingleChannelReader
    {
    }

    /// <summary>
    /// Reads all channels of a task, in the order they were created.
    /// </summary>
    public class AnalogMultiChannelReader
    {
        private readonly DaqStream _stream;
        private readonly SynchronizationContext _context;

        public AnalogMultiChannelReader(DaqStream stream)
        {
            _stream = stream;
            _context = SynchronizationContext.Current;
        }

        /// <summary>
        /// When true, callbacks run through the synchronization context current when the reader was
        /// made; otherwise on a worker thread.
        /// </summary>
        public bool SynchronizeCallbacks { get; set; }

        /// <summary>
        /// Completes once the samples have been clocked in, after samplesPerChannel / rate seconds.
        /// </summary>
        public IAsyncResult BeginReadMultiSample(int samplesPerChannel, AsyncCallback callback, object state)
        {
            Task task = _stream.Task;
            ReadResult result = new ReadResult(state);
            int delay = (int)(samplesPerChannel * 1000 / task.Timing.SampleRate);
            System.Threading.Tasks.Task.Delay(delay).ContinueWith(t =>
            {
                if (task.IsDisposed)
                    return;
                List<AIChannel> channels = task.AIChannels.Channels;
                double[,] data = new double[channels.Count, samplesPerChannel];
                for (int i = 0; i < channels.Count; i++)
                {
                    double value = DaqSystem.ChannelValue(channels[i].PhysicalName);
                    for (int j = 0; j < samplesPerChannel; j++)
                        data[i, j] = value;
                }
                result.Complete(data);
                if (SynchronizeCallbacks && _context != null)
                    _context.Post(s => callback(result), null);
                else
                    callback(result);
            });
            return result;
        }

        public double[,] EndReadMultiSample(IAsyncResult asyncResult)
        {
            ReadResult result = (ReadResult)asyncResult;
            result.AsyncWaitHandle.WaitOne();
            return result.Data;
        }

        private class ReadResult : IAsyncResult
        {
            private readonly ManualResetEvent _done = new ManualResetEvent(false);

            public ReadResult(object state)
            {
                AsyncState = state;
            }

            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return _done; } }
            public bool CompletedSynchronously { get { return false; } }
            public bool IsCompleted { get; private set; }
            public double[,] Data { get; private set; }

            public void Complete(double[,] data)
            {
                Data = data;
                IsCompleted = true;
                _done.Set();
            }
        }
    }
}
