/*
 * Sets the title of the app's first active tile to the device's mobile operator name, and does
 * nothing when the app has no active tile.
 */
using System.Linq;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;

namespace RenleVex.Crawl.Logic
{
    public static class LiveTileManager
    {
        public static void UpdateLiveTile()
        {
            // we get the data for the default/active tile.
            ShellTile theTile = ShellTile.ActiveTiles.FirstOrDefault();
            if (theTile != null)
            {
                StandardTileData newData = new StandardTileData {Title = DeviceNetworkInformation.CellularMobileOperator};
                theTile.Update(newData);
            }
        }
    }
}
