/*
 * Reads the current time from the Date header of an HTTP response. It uses NETWORK_TIME_URL or a
 * default address with a three-second timeout, and falls back to the local clock on any exception.
 */
using FenvaDex.Union;
using System;
using System.Net;
using UnityEngine;

public class NetWorkTime : Singeton<NetWorkTime>
{
    public DateTime GetNetDateTime()
    {
        WebRequest wr = null;
        WebResponse res = null;
        WebHeaderCollection collection = null;
        // If the response has no Date header, DateTime.MinValue is returned rather than the local
        // time.
        DateTime dt = DateTime.MinValue;
        try
        {
            wr = WebRequest.Create(Environment.GetEnvironmentVariable("NETWORK_TIME_URL") ?? "https://www.baidu.com");
            wr.Timeout = 3000;
            wr.Credentials = CredentialCache.DefaultCredentials;
            res = wr.GetResponse();
            collection = res.Headers;
            foreach (var key in collection.AllKeys)
            {
                if (key == "Date") dt = Convert.ToDateTime(collection[key]);
            }
            return dt;
        }
        catch (Exception)
        {
            Debug.LogError(DateTime.Now);
            return DateTime.Now;
        }
        finally
        {
            // Runs on both the success and exception paths to release the request, response and
            // headers.
            wr?.Abort(); res?.Close(); collection?.Clear();
        }
    }
}
