// Stand-in for Unity's textures (Unity engine): Texture, Texture2D (pixels in memory, PNG encoding) and RenderTexture; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public enum TextureFormat { RGB24 }
	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object {
		public int width;
		public int height;
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture {
		private Color[] pixels;

		/// <summary>A blank placeholder texture (missing art).</summary>
		internal Texture2D() : this(0, 0) {
		}

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) {
		}

		public void SetPixel(int x, int y, Color color) {
			if(x >= 0 && x < width && y >= 0 && y < height) {
				pixels[y * width + x] = color;
			}
		}

		/// <summary>Reads the screen area into the texture; nothing is rendered, so it reads opaque black.</summary>
		public void ReadPixels(Rect source, int destX, int destY) {
			for(int y = 0; y < (int)source.height; y++) {
				for(int x = 0; x < (int)source.width; x++) {
					SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f));
				}
			}
		}

		public void Apply() {
		}

		public void Compress(bool highQuality) {
		}

		/// <summary>The pixels as an 8-bit RGBA PNG file, top row first as PNG wants.</summary>
		public byte[] EncodeToPNG() {
			MemoryStream raw = new MemoryStream();
			using(ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true)) {
				for(int y = height - 1; y >= 0; y--) {
					z.WriteByte(0);
					for(int x = 0; x < width; x++) {
						Color c = pixels[y * width + x];
						z.Write(new[] { Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a) }, 0, 4);
					}
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static byte Byte(float f) {
			return (byte)Mathf.RoundToInt(Mathf.Clamp(f, 0f, 1f) * 255f);
		}

		private static void BigEndian(byte[] buffer, int offset, uint value) {
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static void Chunk(Stream png, string type, byte[] data) {
			byte[] typed = new byte[4 + data.Length];
			for(int i = 0; i < 4; i++) {
				typed[i] = (byte)type[i];
			}
			Array.Copy(data, 0, typed, 4, data.Length);
			byte[] number = new byte[4];
			BigEndian(number, 0, (uint)data.Length);
			png.Write(number, 0, 4);
			png.Write(typed, 0, typed.Length);
			uint crc = 0xFFFFFFFF;
			foreach(byte b in typed) {
				crc ^= b;
				for(int k = 0; k < 8; k++) {
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			BigEndian(number, 0, ~crc);
			png.Write(number, 0, 4);
		}
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) {
			this.width = width;
			this.height = height;
		}

		public void Release() {}
	}
}
