/*
 * Builds a Texture2D from a raw blob with a 10-byte header. The header holds a 4-byte tag compared
 * with BitTextureFlag, a signed 16-bit width at byte 4 and height at byte 6, a TextureFormat byte
 * at 8 and a mipmap byte at 9. IsBitTexture checks the tag, and GetTexture2D loads the remaining
 * bytes.
 */
using System;
using UnityEngine;

public sealed class BitTextureConverter {

  public const uint BitTextureFlag = 0xADB2A2B4;

  // Start first field
  const int BIT_TEXTURE_FLAG_OFFSET = 0;
  // Start second field
  const int BIT_TEXTURE_WIDTH_OFFSET = 4;
  // Start third field
  const int BIT_TEXTURE_HEIGHT_OFFSET = 6;
  // Start fourth field
  const int BIT_TEXTURE_FORMAT_OFFSET = 8;
  // Start fifth field
  const int BIT_TEXTURE_MIPMAP_OFFSET = 9;
  // Start data field
  const int BIT_TEXTURE_DATA_OFFSET = 10;

  public static Texture2D GetTexture2D(byte[] value) {
    if (!IsBitTexture(value))
      return null;

    int width = BitConverter.ToInt16(value, BIT_TEXTURE_WIDTH_OFFSET);
    int height = BitConverter.ToInt16(value, BIT_TEXTURE_HEIGHT_OFFSET);

    TextureFormat format = (TextureFormat)value[BIT_TEXTURE_FORMAT_OFFSET];
    bool mipmap = value[BIT_TEXTURE_MIPMAP_OFFSET] != 0;

    // Everything from byte 10 on goes to LoadRawTextureData, so its length must fit what the
    // format, size and mipmap flag expect.
    var newData = new byte[value.Length - BIT_TEXTURE_DATA_OFFSET];
    Buffer.BlockCopy(value, BIT_TEXTURE_DATA_OFFSET, newData, 0, newData.Length);

    var texture = new Texture2D(width, height, format, mipmap);
    texture.LoadRawTextureData(newData);
    texture.Apply();
    return texture;
  }

  public static bool IsBitTexture(byte[] value) {
    // At least one byte must follow the header, so a blob of exactly 10 bytes is rejected.
    return value != null && value.Length > BIT_TEXTURE_DATA_OFFSET && BitConverter.ToUInt32(value, BIT_TEXTURE_FLAG_OFFSET) == BitTextureFlag;
  }
}
