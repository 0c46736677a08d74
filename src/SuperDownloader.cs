/*
 * StartDownload cancels any earlier run, then runs Download on the thread pool. Download streams
 * the response body through the caller's buffer into the file and adds each chunk to received.
 * Update, on the caller's thread, turns that count into the string GetProgressString returns.
 * getMD5 hashes the written file as lowercase hex. Failures are only logged, so a failed download
 * leaves IsDone false.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Downloads a URL into a file on a background task, reading buffer-sized chunks. Callers poll
/// IsDone and call Update each frame to refresh the progress.
/// </summary>
public class SuperDownloader
{
    /// <summary>
    /// One client serves every instance, so connections are reused instead of opened per download.
    /// </summary>
    static readonly HttpClient client = new HttpClient();

    string url;
    string path;
    byte[] buffer;
    CancellationTokenSource cancel;
    Task task;
    long received;
    /// <summary>
    /// -1 means the length is unknown, and Update then reports raw bytes instead of a percentage.
    /// </summary>
    long total = -1;
    volatile bool done;
    string progress = "0%";

    public SuperDownloader(string url, string path, byte[] buffer)
    {
        this.url = url;
        this.path = path;
        this.buffer = buffer;
    }

    /// <summary>
    /// True once the whole body is in the file; false again after Abort or a new StartDownload.
    /// </summary>
    public bool IsDone
    {
        get { return done; }
    }

    public void StartDownload()
    {
        // Abort waits for the old task, so two tasks do not write the same file at once.
        Abort();
        received = 0;
        total = -1;
        cancel = new CancellationTokenSource();
        CancellationToken token = cancel.Token;
        task = Task.Run(() => Download(token));
    }

    async Task Download(CancellationToken token)
    {
        try
        {
            // ResponseHeadersRead returns once the headers arrive, so the body is streamed in
            // chunks instead of being held whole in memory.
            using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token))
            {
                response.EnsureSuccessStatusCode();
                total = response.Content.Headers.ContentLength ?? -1;
                using (Stream source = await response.Content.ReadAsStreamAsync(token))
                using (FileStream file = File.Create(path))
                {
                    int read;
                    while ((read = await source.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                    {
                        await file.WriteAsync(buffer, 0, read, token);
                        Interlocked.Add(ref received, read);
                    }
                }
            }
            // A cancel that arrives after the last chunk still leaves done false.
            done = !token.IsCancellationRequested;
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            Debug.LogWarning("From SuperDownloader.Download -> Error en la descarga de " + url + ": " + e.Message);
        }
    }

    public void Update()
    {
        long bytes = Interlocked.Read(ref received);
        // Example: 2,500,000 of 10,000,000 bytes gives 25%. Multiplying before dividing keeps
        // integer division from rounding every partial value down to 0.
        progress = total > 0 ? (bytes * 100 / total) + "%" : bytes + " bytes";
    }

    public string GetProgressString()
    {
        return progress;
    }

    public string getMD5()
    {
        using (FileStream file = File.OpenRead(path))
        {
            return string.Concat(MD5.HashData(file).Select(b => b.ToString("x2")));
        }
    }

    public void Abort()
    {
        done = false;
        if (cancel == null)
        {
            return;
        }
        cancel.Cancel();
        try
        {
            // Waiting ensures the old task has closed the file before a restart creates it again.
            task.Wait();
        }
        catch (AggregateException)
        {
        }
        cancel = null;
    }
}
