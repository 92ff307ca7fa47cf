// Stand-in for CLZF2 (a public C# LZF compression class, not shipped here): an LZF compressor and decompressor
// written for this project. Format: a control byte below 32 starts a run of (byte + 1) literals; otherwise its
// top 3 bits are the match length - 2 (7: add the next byte) and its low 5 bits with the next byte the offset - 1.
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Compress greedily finds earlier repeats of three or more bytes through a hash table holding the
/// newest position of each three-byte prefix, reaching up to 8192 bytes back and 264 long, and
/// writes them between literal runs of at most 32 bytes; Decompress replays them, throwing
/// InvalidDataException on truncated or out-of-range data.
/// </summary>
public static class CLZF2 {
	const int HASH_LOG = 14;
	const int MAX_LITERALS = 32;
	const int MAX_OFFSET = 1 << 13;
	const int MAX_MATCH = 264;

	static int Hash(byte[] data, int i) {
		uint v = (uint)((data[i] << 16) | (data[i + 1] << 8) | data[i + 2]);
		return (int)((v * 2654435761u) >> (32 - HASH_LOG));
	}

	public static byte[] Compress(byte[] input) {
		List<byte> output = new List<byte>(input.Length + input.Length / 16 + 16);
		int[] table = new int[1 << HASH_LOG];
		for (int i = 0; i < table.Length; i++) table[i] = -1;

		int literals = 0;
		int literalCtrl = output.Count;
		output.Add(0);
		int ip = 0;
		while (ip < input.Length) {
			int matchLen = 0;
			int offset = 0;
			if (ip + 2 < input.Length) {
				int h = Hash(input, ip);
				int candidate = table[h];
				table[h] = ip;
				offset = ip - candidate - 1;
				if (candidate >= 0 && offset < MAX_OFFSET) {
					int maxLen = Math.Min(input.Length - ip, MAX_MATCH);
					while (matchLen < maxLen && input[candidate + matchLen] == input[ip + matchLen]) matchLen++;
				}
			}
			if (matchLen >= 3) {
				if (literals > 0) output[literalCtrl] = (byte)(literals - 1);
				else output.RemoveAt(literalCtrl);
				int len = matchLen - 2;
				if (len < 7) {
					output.Add((byte)((len << 5) | (offset >> 8)));
				} else {
					output.Add((byte)((7 << 5) | (offset >> 8)));
					output.Add((byte)(len - 7));
				}
				output.Add((byte)offset);
				for (int k = ip + 1; k < ip + matchLen && k + 2 < input.Length; k++) table[Hash(input, k)] = k;
				ip += matchLen;
				literals = 0;
				literalCtrl = output.Count;
				output.Add(0);
			} else {
				output.Add(input[ip++]);
				if (++literals == MAX_LITERALS) {
					output[literalCtrl] = MAX_LITERALS - 1;
					literals = 0;
					literalCtrl = output.Count;
					output.Add(0);
				}
			}
		}
		if (literals > 0) output[literalCtrl] = (byte)(literals - 1);
		else output.RemoveAt(literalCtrl);
		return output.ToArray();
	}

	public static byte[] Decompress(byte[] input) {
		List<byte> output = new List<byte>(input.Length * 3);
		int ip = 0;
		while (ip < input.Length) {
			int ctrl = input[ip++];
			if (ctrl < 32) {
				int count = ctrl + 1;
				if (ip + count > input.Length) throw new InvalidDataException("LZF literal run past the end of the data");
				for (int k = 0; k < count; k++) output.Add(input[ip++]);
			} else {
				int len = ctrl >> 5;
				if (len == 7) {
					if (ip >= input.Length) throw new InvalidDataException("LZF match length past the end of the data");
					len += input[ip++];
				}
				if (ip >= input.Length) throw new InvalidDataException("LZF match offset past the end of the data");
				int from = output.Count - ((ctrl & 0x1f) << 8) - input[ip++] - 1;
				if (from < 0) throw new InvalidDataException("LZF match before the start of the data");
				for (int k = 0; k < len + 2; k++) output.Add(output[from + k]);
			}
		}
		return output.ToArray();
	}
}
