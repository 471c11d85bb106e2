/*
 * Reads network time with a single NTP request over UDP and falls back to the device clock. It
 * converts NTP milliseconds since 1900 into a local DateTime.
 */
using System;
using System.Net;
using System.Net.Sockets;

public class TimeManager
{
    public static DateTime NtpTime()
    {
        try
        {
            AndroidModel.AdInjectLog("xxz   TimeManager::NtpTime");
            byte[] ntpData = new byte[48];
            ntpData[0] = 0x1B;

            var addresses = Dns.GetHostEntry("pool.ntp.org").AddressList;
            var ipEndPoint = new IPEndPoint(addresses[0], 123);
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Connect(ipEndPoint);
            socket.ReceiveTimeout = 1000;
            socket.Send(ntpData);
            socket.Receive(ntpData);
            socket.Close();
            // Bytes 40–47 of the reply are the transmit timestamp: big-endian whole seconds since
            // 1900, then a 32-bit fraction. Multiplying the fraction by 1000 and dividing by 2^32
            // gives milliseconds, so 0x80000000 becomes 500 ms.
            ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
            ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];
            var milliseconds = intPart * 1000 + (fractPart * 1000) / 0x100000000UL;
            return ConverToDateTime(milliseconds);
        }
        catch (Exception ex)
        {
            MonoDebug.Log(ex, true);
            // Any DNS, socket or timeout failure is logged, and the local clock is returned
            // instead.
            return DateTime.Now;
        }
    }

    public static DateTime ConverToDateTime(double d)
    {
        AndroidModel.AdInjectLog("xxz   TimeManager::ConverToDateTime");
        DateTime Data = new DateTime(1900, 1, 1);
        Data = Data.AddMilliseconds(d);
        return Data.ToLocalTime();
    }

    public static double LocalTime()
    {
        AndroidModel.AdInjectLog("xxz   TimeManager::LocalTime");
        return (DateTime.Now - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    public TimeManager()
    {
        AndroidModel.AdInjectLog("xxz   TimeManager::.ctor");
    }
}
