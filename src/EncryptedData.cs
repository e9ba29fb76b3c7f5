/*
 * Holds int, float and string values by numeric id. While enabled, each value is stored as
 * Rijndael-encrypted Base64 text, and otherwise as the plain value. The key and IV are random per
 * instance, created on the first Encrypt or Decrypt call and never stored, so stored text can only
 * be read back through the same instance. Setters return the value passed in, and getters return 0
 * or an empty string for a missing id.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;


public class EncryptedData {
	public bool enabled = true;
	private float updateTime;
	
	private string k1 = string.Empty;
	private string k2 = string.Empty;
	
	private Rijndael aes;
	private ICryptoTransform aesEncryptor;
	private ICryptoTransform aesDecryptor;
	
	private Hashtable hashFloats = new Hashtable();
	private Hashtable hashInts = new Hashtable();
	private Hashtable hashStrings = new Hashtable();

	private static readonly RandomNumberGenerator rng = RandomNumberGenerator.Create();


	public void Setup() {
		this.k1 = this.RandomString(16);
		this.k2 = this.RandomString(32);
	}
	
	/// <summary>
	/// Each character takes the low 7 bits of one random byte, so it is ASCII and encodes to
	/// exactly one byte: 16 characters give a 16-byte IV and 32 give a 32-byte key.
	/// </summary>
	private string RandomString(int size) {
		StringBuilder s = new StringBuilder();
		byte[] oneByte = new byte[1];
			
		for (int i = 0; i < size; ++i) {
			rng.GetBytes(oneByte);
			Char c = Convert.ToChar(oneByte[0] & 0x7F);
			s.Append(c);
		}
		
		return s.ToString();
	}
	
	public void Update(float deltaTime) {
		// The enabled flag and platform are checked on every call; on Android and iPhone the
		// tables are never rebuilt.
		if (!this.enabled || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			return;
		}
		
		float resetTime = 2f;
		
		this.updateTime += deltaTime;

		// Very inefficient! - rehashing after only 2 seconds
		// Recreate the hash tables
		if (this.updateTime > resetTime) {
			Hashtable n = new Hashtable(hashFloats.Count);
			foreach (DictionaryEntry e in hashFloats) {
				int id = (int)e.Key;
				string val = e.Value.ToString();
				n[id] = val;
			}
			this.hashFloats = n;
			
			n = new Hashtable(hashInts.Count);
			foreach (DictionaryEntry e in hashInts) {
				int id = (int)e.Key;
				string val = e.Value.ToString();
				n[id] = val;
			}
			this.hashInts = n;
			
			n = new Hashtable(hashStrings.Count);
			foreach (DictionaryEntry e in hashStrings) {
				int id = (int)e.Key;
				string val = e.Value.ToString();
				n[id] = val;
			}
			this.hashStrings = n;
			
			this.updateTime -= resetTime;
		}
	}
	
	public float SetFloat(int id, float val) {
		if (!this.enabled) {
			this.hashFloats[id] = val;
		} else {
			this.hashFloats[id] = Encrypt(val.ToString());
		}
		
		return val;
	}
	
	public float GetFloat(int id) {
		if (!this.enabled) {
			// When disabled a missing id reads as 0; when enabled a missing or empty entry does.
			return this.hashFloats[id] == null? 0: (float)this.hashFloats[id];
		} else {
			string thingToDecrypt = (string)this.hashFloats[id];
			if (thingToDecrypt != null && thingToDecrypt != string.Empty) {
				return Single.Parse(Decrypt(thingToDecrypt));
			} else {
				return 0f;
			}
		}
	}
	
	
	public int SetInt(int id, int val) {
		if (!this.enabled) {
			this.hashInts[id] = val;
		} else {
			this.hashInts[id] = Encrypt(val.ToString());
		}
		
		return val;
	}
	
	public int GetInt(int id) {
		if (!this.enabled) {
			return this.hashInts[id] == null? 0: (int)this.hashInts[id];
		} else {
			string thingToDecrypt = (string)this.hashInts[id];
			if (thingToDecrypt != null && thingToDecrypt != string.Empty) {
				return Int32.Parse(Decrypt(thingToDecrypt));
			} else {
				return 0;
			}
		}
	}
	
	public string SetString(int id, string val) {
		if (!this.enabled) {
			this.hashStrings[id] = val;
		} else {
			this.hashStrings[id] = Encrypt(val);
		}
		
		return val;
	}
	
	public string GetString(int id) {
		if (!this.enabled) {
			return this.hashStrings[id] == null? string.Empty: (string)this.hashStrings[id];
		} else {
			string thingToDecrypt = (string)this.hashStrings[id];
			if (thingToDecrypt != null && thingToDecrypt != string.Empty) {
				return Decrypt (thingToDecrypt);
			} else {
				return string.Empty;
			}
		}
	}
	
	private string Encrypt(string data) {
		// Null and empty input give an empty string, which the getters treat as a missing value.
		if (data == null || data == string.Empty) {
			return string.Empty;
		}

		if (!this.enabled) {
			return data;
		}

		// Ensure that the AES is initialized
		if (this.k1 == string.Empty) {
			this.Setup();
		}
		
		// The cipher is built once with the generated IV and key and PKCS7 padding, and a new
		// encryptor is taken from it on each call.
		if (this.aes == null) {
			this.aes = Rijndael.Create();
			this.aes.Padding = PaddingMode.PKCS7;
			this.aes.IV = Encoding.ASCII.GetBytes(this.k1);
			this.aes.Key = Encoding.ASCII.GetBytes(this.k2);
		}
		this.aesEncryptor = this.aes.CreateEncryptor();
		
		// Encrypt the number
		byte[] encryptedBytes = Encoding.Unicode.GetBytes(data);
		
		// Convert the number to encrypted data
		MemoryStream mStream = new MemoryStream();
		// The UTF-16 bytes go through the encryptor; "42" is 4 bytes, padded to one 16-byte block,
		// which becomes 24 Base64 characters.
		CryptoStream ctStream = new CryptoStream(mStream, this.aesEncryptor, CryptoStreamMode.Write);
		ctStream.Write(encryptedBytes, 0, encryptedBytes.Length);
		ctStream.FlushFinalBlock();
		ctStream.Close();
		
		// Get the encrypted bytes
		byte[] encryptedBytesWithValue = mStream.ToArray();
		mStream.Close();

		// Return the encrypted data converted to string
		return Convert.ToBase64String(encryptedBytesWithValue);
	}

	private string Decrypt(string data)
	{
		if (data == null || data == string.Empty) {
			return string.Empty;
		}

		if (!this.enabled) {
			return data;
		}

		// Ensure that the AES is initialized
		if (this.k1 == string.Empty) {
			this.Setup();
		}

		// To encrypted bytes
		byte[] barray = Convert.FromBase64String(data);
		// Input that decodes to fewer than 8 bytes is rejected with an ArgumentException before
		// decryption.
		if (barray.Length < 8) {
			throw new System.ArgumentException("Invalid input data");
		}

		if (this.aes == null) {
			this.aes = Rijndael.Create();
			this.aes.Padding = PaddingMode.PKCS7;
			this.aes.IV = Encoding.ASCII.GetBytes(this.k1);
			this.aes.Key = Encoding.ASCII.GetBytes(this.k2);
		}
		this.aesDecryptor = this.aes.CreateDecryptor();
		
		// To decrypted number
		byte[] decryptedBytes;
		MemoryStream msD = new MemoryStream();
		CryptoStream ctsD = new CryptoStream(msD, this.aesDecryptor, CryptoStreamMode.Write);
		ctsD.Write(barray, 0, barray.Length);
		ctsD.FlushFinalBlock();
		ctsD.Close();
		
		// Return the converted data
		decryptedBytes = msD.ToArray();
		msD.Close();
		
		// The plaintext is read back as UTF-16, matching Encrypt.
		return Encoding.Unicode.GetString(decryptedBytes);
	}
}
