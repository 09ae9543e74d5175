/*
 * Converts strings to and from base64 text, first XOR-ing the UTF-8 bytes with a repeating key
 * when one is given; Decode reverses Encode with the same key. Both methods catch every exception
 * and return an empty string instead.
 */
using System;

using UnityEngine;

public class CryptString{
    public static string Encode(string text, string key = "") {
        string result = string.Empty;

        try {
            byte[] data;
            // A null key throws here inside the try, so the call returns an empty string.
            if(key.Length>0){
                byte[] theKey = System.Text.Encoding.UTF8.GetBytes(key);
                data = EncodeByte(System.Text.Encoding.UTF8.GetBytes(text), theKey);
            }else{
                data = System.Text.Encoding.UTF8.GetBytes(text);
            }

            result = System.Convert.ToBase64String(data);//base64字符串
        } catch {
            result = string.Empty;
        }

        return result;
    }

    public static string Decode(string text, string key = "") {
        string result = string.Empty;

        try {
            byte[] data;
            if(key.Length>0){
                byte[] theKey = System.Text.Encoding.UTF8.GetBytes(key);
                // XOR is its own inverse, so the same routine undoes Encode's masking.
                data = EncodeByte(System.Convert.FromBase64String(text), theKey);
            }else{
                data = System.Convert.FromBase64String(text);
            }
            result = System.Text.Encoding.UTF8.GetString(data);
        } catch {
            result = string.Empty;
        }

        return result;
    }

    /// <summary>
    /// Overwrites bytes in place and returns the same array; index j wraps, so with a 3-byte key,
    /// byte 4 uses key[1].
    /// </summary>
    static private byte[] EncodeByte(byte[] bytes, byte[] key) {
        int j = 0;
        for(int i = 0; i < bytes.Length; i++) {
            bytes[i] = (byte)(bytes[i] ^ key[j]);
            j++;
            if(j == key.Length) {
                j = 0;
            }
        }
        return  bytes;
    }
}
