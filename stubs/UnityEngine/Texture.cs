// Stands in for Unity's textures, sprites, materials and renderers: nothing is drawn; textures keep their bytes and size.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		byte[] data;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}

		// Takes the size from a PNG or JPEG header; the bytes are kept as they are.
		public bool LoadImage(byte[] bytes) {
			if (bytes == null || bytes.Length < 24)
				return false;
			if (bytes[0] == 0x89 && bytes[1] == (byte)'P') {
				width = BigEndian(bytes, 16, 4);
				height = BigEndian(bytes, 20, 4);
				data = bytes;
				return true;
			}
			for (int i = 2; i + 9 < bytes.Length && bytes[0] == 0xFF && bytes[1] == 0xD8; ) {
				int marker = bytes[i + 1];
				if (marker >= 0xC0 && marker <= 0xC2) {
					height = BigEndian(bytes, i + 5, 2);
					width = BigEndian(bytes, i + 7, 2);
					data = bytes;
					return true;
				}
				i += 2 + BigEndian(bytes, i + 2, 2);
			}
			return false;
		}

		static int BigEndian(byte[] b, int at, int n) {
			int v = 0;
			for (int i = 0; i < n; i++)
				v = v << 8 | b[at + i];
			return v;
		}

		// The pixels are not kept: the texture stays blank.
		public void SetPixels(Color[] colors) {
			data = null;
		}

		public void Apply() {
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) {
		}

		// The loaded PNG as it came, else a blank PNG of the texture's size.
		public byte[] EncodeToPNG() {
			if (data != null && data[0] == 0x89)
				return data;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = 0; y < height; y++)
					z.Write(new byte[1 + width * 4], 0, 1 + width * 4);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			Chunk(png, "IHDR", new byte[] { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width, (byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 });
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(MemoryStream s, string type, byte[] body) {
			byte[] head = { (byte)(body.Length >> 24), (byte)(body.Length >> 16), (byte)(body.Length >> 8), (byte)body.Length, (byte)type[0], (byte)type[1], (byte)type[2], (byte)type[3] };
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + body.Length; i++) {
				crc ^= i < 8 ? head[i] : body[i - 8];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ crc >> 1 : crc >> 1;
			}
			crc ^= 0xFFFFFFFF;
			s.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
		}
	}

	public struct WebCamDevice {
		public string name { get; set; }
	}

	// No camera is attached; the host may list one in devices, which then films a blank 640x480 picture.
	public class WebCamTexture : Texture {
		public static WebCamDevice[] devices = new WebCamDevice[0];

		public WebCamTexture(string deviceName) {
			name = deviceName;
			width = 640;
			height = 480;
		}

		public void Play() {
		}

		public void Stop() {
		}

		public Color[] GetPixels() {
			return new Color[width * height];
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, name = texture.name };
		}
	}

	public class Material : Object {
		public Texture mainTexture;
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material[] _materials = { new Material() };

		public Material material {
			get { return _materials[0]; }
		}

		public Material[] materials {
			get { return _materials; }
			set { _materials = value; }
		}
	}

	public class MeshRenderer : Renderer {
	}
}
