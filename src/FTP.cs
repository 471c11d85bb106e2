/*
 * Fetches files and file sizes from an FTP server with FtpWebRequest, using the host and account
 * given to the constructor. Each call builds a fresh request from host plus the remote path, so
 * host must end with its slash. The request, response and stream fields hold only the objects of
 * the latest call. Both methods catch every exception and only log it, so a caller gets no error:
 * Download leaves no file or a partial one, and GetLenght returns 0.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;
public class FTP
{
    private string host;
    private string user;
    private string pass;
    private FtpWebRequest ftpRequest;
    private FtpWebResponse ftpResponse;
    private Stream ftpStream;
    /// <summary>
    /// Chunk size for copying a download, set to 2048 bytes in the constructor.
    /// </summary>
    private int bufferSize;

    public FTP(string hostIP, string userName, string password)
    {
        AndroidModel.AdInjectLog("xxz   FTP::.ctor");

        bufferSize = 2048;
        host = hostIP;
        user = userName;
        pass = password;
    }

    public void Download(string remoteFile, string localFile)
    {
        try
        {
            AndroidModel.AdInjectLog("xxz   FTP::Download");

            ftpRequest = (FtpWebRequest)WebRequest.Create(host + remoteFile);
            ftpRequest.Credentials = new NetworkCredential(user, pass);
            ftpRequest.UseBinary = true;
            ftpRequest.UsePassive = true;
            ftpRequest.KeepAlive = true;
            ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;

            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();

            ftpStream = ftpResponse.GetResponseStream();
            // FileMode.Create replaces any existing file at localFile, so a new download never
            // appends to an older copy.
            FileStream localFileStream = new FileStream(localFile, System.IO.FileMode.Create);

            byte[] byteBuffer = new byte[bufferSize];

            // Read returns 0 only at end of stream, so the loop copies chunk by chunk until then;
            // a 5000-byte file arrives in reads of up to 2048, 2048 and 904 bytes.
            int bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);

            try
            {
                while (bytesRead > 0)
                {
                    localFileStream.Write(byteBuffer, 0, bytesRead);
                    bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                }
            }
            catch (Exception e) { UnityEngine.Debug.Log(e); localFileStream.Close(); File.Delete(localFile); }

            localFileStream.Close();
            ftpStream.Close();
            ftpResponse.Close();

            ftpRequest = null;
        }
        catch (Exception e) { UnityEngine.Debug.Log(e); }

        return;
    }

    public long GetLenght(string remoteFile)
    {

        try
        {
            AndroidModel.AdInjectLog("xxz   FTP::GetLenght");

            ftpRequest = (FtpWebRequest)WebRequest.Create(host + remoteFile);
            ftpRequest.Credentials = new NetworkCredential(user, pass);
            ftpRequest.UseBinary = true;
            ftpRequest.UsePassive = true;
            ftpRequest.KeepAlive = true;
            // GetFileSize asks the server for the size, which comes back as the response's
            // ContentLength rather than as a body.
            ftpRequest.Method = WebRequestMethods.Ftp.GetFileSize;

            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();

            long size = ftpResponse.ContentLength;
            ftpResponse.Close();

            return size;
        }
        catch (Exception e) { UnityEngine.Debug.Log(e); }

        return 0;
    }

}
