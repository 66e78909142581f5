using Plugin.Media.Abstractions;
using LorvaRel.Objects;
using RalriVio.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;

namespace RalriVio;

public static class Extensions
{
    /// <summary>
    /// Turns cancellation into an aborted request so the awaited response ends early.
    /// </summary>
    public static async Task<System.Net.HttpWebResponse> GetResponseAsync(this System.Net.HttpWebRequest request, CancellationToken ct)
    {
        // Registration is disposed when the block exits, so a late cancel after the response
        // arrives never aborts it; useSynchronizationContext false runs Abort on the cancelling
        // thread.
        using (ct.Register(() => { request.Abort(); }, useSynchronizationContext: false))
        {
            try
            {
                return (System.Net.HttpWebResponse)await request.GetResponseAsync();
            }
            catch (System.Net.WebException ex)
            {
                // WebException is thrown when request.Abort() is called,
                // but there may be many other reasons,
                // propagate the WebException to the caller correctly
                if (ct.IsCancellationRequested)
                {
                    // the WebException will be available as Exception.InnerException
                    throw new OperationCanceledException(ex.Message, ex, ct);
                }

                // Only failures not caused by cancellation are logged; cancelled requests surface
                // as OperationCanceledException without a log entry.
                App.GlobalLog(ex, NewRelicConstant.DATASERVICE + NewRelicConstant.DOT + NewRelicConstant.GET_RESPONSE_ASYNC);
                // cancellation hasn't been requested, rethrow the original WebException
                throw;
            }
        }
    }
}
