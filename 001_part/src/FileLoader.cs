/*
 * Reads a whole file into a byte array and reports through iBytesReaded how many bytes were read,
 * with 0 meaning failure.
 */
using UnityEngine;
using System.IO;



public class FileLoader
{
	public FileLoader ()
	{
	}

    public static byte[] Read(string szFilePath, ref int iBytesReaded)
    {
        iBytesReaded = 0;

        int iLength = 0;

        byte[] bytes = null;

        try
        {
            using (FileStream stream = new FileStream(szFilePath, FileMode.Open, FileAccess.Read))
            {
                int nBytesToRead = (int)stream.Length;

                iLength = nBytesToRead;

                if (nBytesToRead > 0)
                {
                    bytes = new byte[nBytesToRead];

                    // Read may return fewer bytes than asked for, so it loops until the file
                    // length is filled or the stream ends.
                    while (nBytesToRead > 0)
                    {
                        int iRead = stream.Read(bytes, iBytesReaded, nBytesToRead);
                        if (iRead == 0)
                        {
                            break;
                        }
                        iBytesReaded += iRead;
                        nBytesToRead -= iRead;
                    }
                }
            }
        }
        catch(System.Exception e)
        {
            Debug.Log(e.Message);
            iBytesReaded = 0;
        }

        // After a short read or an exception the count is zeroed, but the possibly partial buffer
        // is still returned, so callers must check the count and not the array. An empty file
        // gives null and 0.
        if(iLength != iBytesReaded)
        {
            iBytesReaded = 0;
        }

        return bytes;
    }
}
