/*
 * Replays the sample NMEA track through a FileGpsConnection and checks the state it ends in:
 * position, satellites, course, speed, altitude and time. It also counts the sentence and error
 * events and checks that Close clears the position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ESRI.ArcGIS.Mobile.Gps;
using Xunit;

public class GpsTests
{
    /// <summary>Replays a recorded NMEA file to its end, as fast as the connection reads.</summary>
    private static FileGpsConnection Replay(string fileName, List<string> sentences, List<Exception> errors)
    {
        FileGpsConnection gps = new FileGpsConnection();
        gps.FileName = fileName;
        gps.ReadInterval = 1;
        // Both events are raised while the test thread only polls, so each list is locked while
        // adding.
        gps.SentenceReceived += delegate(object sender, NmeaSentenceEventArgs e) { lock (sentences) sentences.Add(e.Sentence); };
        gps.GpsError += delegate(object sender, GpsErrorEventArgs e) { lock (errors) errors.Add(e.Exception); };
        gps.Open();
        int count = File.ReadAllLines(fileName).Length;
        // Waits at most 500 × 20 ms = 10 s, until there are as many sentences as the file has
        // lines and the count of satellites in use is above zero; the extra 100 ms lets the last
        // sentence update the properties.
        for (int i = 0; i < 500 && (sentences.Count < count || gps.FixSatelliteCount == 0); i++)
            Thread.Sleep(20);
        Thread.Sleep(100);
        return gps;
    }

    [Fact]
    public void ReadsPositionFixSatellitesSpeedAndCourseFromAnNmeaFile()
    {
        List<string> sentences = new List<string>();
        List<Exception> errors = new List<Exception>();
        using (FileGpsConnection gps = Replay("SampleTrack.nmea", sentences, errors))
        {
            Assert.True(gps.IsOpen);
            Assert.Equal(44.979164, gps.Latitude, 5);
            Assert.Equal(-177.484502, gps.Longitude, 5);
            Assert.Equal(GpsFixStatus.GpsFix, gps.FixStatus);
            Assert.Equal(5, gps.FixSatelliteCount);
            Assert.Equal(25, gps.Satellites[4].Id);
            Assert.Equal(90, gps.Course, 6);
            Assert.Equal(10.0, gps.Speed, 1);
            Assert.Equal(12.5, gps.Altitude, 6);
            Assert.Equal(new DateTime(2024, 5, 13, 12, 30, 40, DateTimeKind.Utc), gps.DateTime);
            Assert.Equal(30, sentences.Count);
            // the one malformed sentence (a wrong checksum) is reported and skipped
            Assert.Single(errors);
            Assert.IsType<InvalidDataException>(errors[0]);
            gps.Close();
            Assert.False(gps.IsOpen);
            // Closing makes Latitude NaN instead of keeping the last position.
            Assert.True(double.IsNaN(gps.Latitude));
        }
    }
}
