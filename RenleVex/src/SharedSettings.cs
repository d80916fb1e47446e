/*
 * Defines the binary read and write contract for settings and implements it for two timestamps,
 * stored as ticks. Write emits each value as a true flag followed by its ticks, or 0 for
 * DateTime.MinValue. Read expects the same order, LastAgentRun then LastRefreshTime, and maps
 * missing or zero values back to MinValue. Only ticks are stored, so a value read back has
 * DateTimeKind.Unspecified.
 */
using System;
using System.IO;

namespace RenleVex
{
    public abstract class SettingBase
    {
        public abstract void Read(BinaryReader reader);

        public abstract void Write(BinaryWriter writer);
    }

    public class SharedSettings : SettingBase
    {
        public DateTime LastAgentRun;

        public DateTime LastRefreshTime;

        public override void Read(BinaryReader reader)
        {
            var lastAgentRun = reader.ReadInt64IfExists();
            var lastRefreshTime = reader.ReadInt64IfExists();

            // A missing value also reads as 0, through the helper's default, so an empty file
            // gives MinValue for both.
            if (lastAgentRun == 0)
                LastAgentRun = DateTime.MinValue;
            else
                LastAgentRun = new DateTime(lastAgentRun);

            if (lastRefreshTime == 0)
                LastRefreshTime = DateTime.MinValue;
            else
                LastRefreshTime = new DateTime(lastRefreshTime);

        }

        public override void Write(BinaryWriter writer)
        {
            // The true flag tells ReadInt64IfExists that a value follows.
            writer.Write(true);
            if (LastAgentRun == DateTime.MinValue)
            {
                writer.Write(0L);
            }
            else
            {
                writer.Write(LastAgentRun.Ticks);
            }

            writer.Write(true);
            if (LastRefreshTime == DateTime.MinValue)
            {
                writer.Write(0L);
            }
            else
            {
                writer.Write(LastRefreshTime.Ticks);
            }
        }
    }
}
