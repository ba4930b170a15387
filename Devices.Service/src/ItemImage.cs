/*
 * Front and back images of one item, tagged with its GUID and the local time the object was made.
 * The constructors decode raw bytes, reuse an Item's images, or decode a scan record's two images.
 */
using System;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class ItemImage
    {
        public ItemImage(string itemGuid)
        {
            DateAdded = DateTime.Now;
            ItemGuid = itemGuid;
        }

        public ItemImage(byte[] frontImageByteArray, byte[] backImageByteArray, string itemGuid, bool returnTiff) : this(itemGuid)
        {
            // Both sides must be present and non-empty; otherwise neither image is built, and
            // Front and Back stay null.
            if (frontImageByteArray != null && frontImageByteArray.Length > 0 && backImageByteArray != null && backImageByteArray.Length > 0)
            {
                Front = new Image(frontImageByteArray, returnTiff);
                Back = new Image(backImageByteArray, returnTiff);
            }
        }

        public ItemImage(Item item, bool returnTiff) : this(item.ItemGuid)
        {
            Front = item.Front;
            Back = item.Back;

            if (!returnTiff)
            {
                Front.TiffEncoded = String.Empty;
                Back.TiffEncoded = String.Empty;
            }
        }

        public ItemImage(RemoteDeposit.ScanRecord sr, string itemGuid, bool returnTiff) : this(itemGuid)
        {
            // Images[0] is taken as the front and Images[1] as the back.
            Front = new Image(sr.Images[0], returnTiff);
            Back = new Image(sr.Images[1], returnTiff);
        }

        public string ItemGuid { get; set; }

        public Image Front { get; set; }

        public Image Back { get; set; }

        public DateTime DateAdded { get; set; }
    }
}
