// Stands in for the Windows Phone SDK, which can't run here: the start screen's tiles, the
// application bar and the network's facts, which the host sets.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public class ShellTile
    {
        /// <summary>
        /// The app's primary tile comes first.
        /// </summary>
        public static IEnumerable<ShellTile> ActiveTiles { get; } = new[] { new ShellTile() };

        public void Update(StandardTileData data)
        {
            Console.WriteLine("Tile: title " + data.Title);
        }
    }

    public class StandardTileData
    {
        public string Title { get; set; }
    }

    public class ApplicationBar
    {
    }

    public class ApplicationBarIconButton
    {
        public event EventHandler Click;

        /// <summary>
        /// The host's tap.
        /// </summary>
        public void RaiseClick()
        {
            Click(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
        public static string CellularMobileOperator { get; set; }
    }
}
