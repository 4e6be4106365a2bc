/*
 * Sends a JSON bucket of save data to the cloud save service and keeps the last server ETag for
 * each bucket in PlayerPrefs. SyncBucket first debounces per bucket, then checks that the service
 * is available, then starts a coroutine on the runner and returns a SyncBucketResult the caller
 * can yield on. The coroutine writes with the stored ETag. On a conflict it calls the caller's
 * MergeHandler with the server and local copies and writes the merged text again. The new ETag is
 * persisted only after a successful write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared.Scripts.Services.pribevex.Requests;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

// Client library for NBS "CloudSave" service
namespace Shared.Scripts.Services.pribevex
{
    public class NBSCloudSaveService : AsyncService
    {
        [Inject] protected INBSService _nbs;
        [Inject] protected CoroutineRunner _runner;

        public NBSCloudSaveService() { }

        public static readonly string ServiceName = "cloud_save";

        public static readonly string BucketEtagKey = "nbs_cloudsave_etags";

        /// <summary>
        /// Holds, per bucket, the time the latest scheduled save is due. Only Schedule reads or
        /// writes it, and it lives in memory on this instance, so a new service object starts with
        /// it empty.
        /// </summary>
        private readonly Dictionary<string, DateTime> saveDelay = new Dictionary<string, DateTime>();

        private class ScheduleResult
        {
            public enum eResult
            {
                Scheduled,
                Debounced
            }

            public eResult Result;
            public DateTime ScheduledAt;

            /// <summary>
            /// Uses the Seconds component of the TimeSpan, so a time already passed gives zero or a
            /// negative number. SyncBucket passes this value as the wait before writing.
            /// </summary>
            public int RemainingSeconds => (ScheduledAt - DateTime.Now).Seconds;
        }

        /// <summary>
        /// Decides whether a save for this bucket runs and when. Trace: the first call stores now
        /// and returns Scheduled with no wait. A call after that due time has passed stores now
        /// plus 30 seconds and returns Scheduled, so its save waits about 29 seconds, because
        /// Seconds truncates. A call while that time is still ahead returns Debounced with the
        /// stored time, and its data is not sent.
        /// </summary>
        private ScheduleResult Schedule(string bucket)
        {
            var result = ScheduleResult.eResult.Scheduled;
            var scheduledAt = DateTime.Now;

            var delayExists = saveDelay.ContainsKey(bucket);
            if (delayExists)
            {
                var previousSave = saveDelay[bucket];
                // Only the Seconds component is used, so less than one whole second left counts as
                // elapsed and the call is scheduled instead of debounced.
                var wait = (previousSave - DateTime.Now).Seconds;
                if (wait > 0)
                {
                    result = ScheduleResult.eResult.Debounced;
                    scheduledAt = previousSave;
                }
                else
                {
                    scheduledAt = DateTime.Now + TimeSpan.FromSeconds(30.0);
                    saveDelay[bucket] = scheduledAt;
                }
            }
            else
            {
                saveDelay[bucket] = scheduledAt;
            }

            return new ScheduleResult
            {
                Result = result,
                ScheduledAt = scheduledAt
            };
        }

        protected override IEnumerator LoadRoutine()
        {
            Debug.Log("#NBS# Cloud Save Service");
            yield return null;
        }

        [Serializable]
        private class BucketData
        {
            public string ETag;
        }

        /// <summary>
        /// Reads the whole bucket-to-ETag map from one PlayerPrefs key. A missing key, a null
        /// deserialization result or JSON that fails to parse all give an empty map, so callers
        /// never get null.
        /// </summary>
        private Dictionary<string, BucketData> LoadAllBucketData()
        {
            try
            {
                var bucketJSON = PlayerPrefs.GetString(BucketEtagKey, string.Empty);
                var buckets = JsonConvert.DeserializeObject<Dictionary<string, BucketData>>(bucketJSON);
                if (buckets != null) return buckets;
            }
            catch
            {
                // ignored
            }

            return new Dictionary<string, BucketData>();
        }

        private BucketData LoadBucketData(string bucketName)
        {
            var all = LoadAllBucketData();
            if (all == null) return new BucketData();

            // An unknown bucket gets a fresh BucketData whose ETag is null, which the write step
            // treats the same as MergeType.Always.
            return all.ContainsKey(bucketName) ? all[bucketName] : new BucketData();
        }

        /// <summary>
        /// Does a read-modify-write of the whole map, so the entries for all other buckets are
        /// kept. PlayerPrefs.Save writes the change to disk at once.
        /// </summary>
        private void SaveBucketData(string bucketName, BucketData data)
        {
            var buckets = LoadAllBucketData();
            buckets[bucketName] = data;
            var bucketJSON = JsonConvert.SerializeObject(buckets);
            PlayerPrefs.SetString(BucketEtagKey, bucketJSON);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Yield instruction a coroutine can wait on. Result starts as InProgress, the enum's first
        /// value, and keepWaiting stays true until one of the four setters runs.
        /// </summary>
        public class SyncBucketResult : CustomYieldInstruction
        {
            public enum Status
            {
                InProgress,
                Success,
                Fail,
                Debounced,
                NotAvailable
            }

            public SyncBucketResult() { }

            public Status Result { get; private set; }

            public void Complete()
            {
                Result = Status.Success;
            }

            public void Fail()
            {
                Result = Status.Fail;
            }

            public void Debounce()
            {
                Result = Status.Debounced;
            }

            public void NotAvailable()
            {
                Result = Status.NotAvailable;
            }

            public override bool keepWaiting => Result == Status.InProgress;
        }

        /// <summary>
        /// Filled in by a MergeHandler. Merged is set only by Complete, and if a handler returns
        /// with Result still InProgress, the write step throws.
        /// </summary>
        public class MergeBucketResult : CustomYieldInstruction
        {
            public enum Status
            {
                InProgress,
                Success,
                Cancelled,
                Fail
            }

            public MergeBucketResult() { }

            public Status Result { get; private set; }
            public string Merged { get; private set; }
            
            public void Complete(string merged)
            {
                Result = Status.Success;
                Merged = merged;
            }

            public void Cancel()
            {
                Result = Status.Cancelled;
            }

            public void Fail()
            {
                Result = Status.Fail;
            }

            public override bool keepWaiting => Result == Status.InProgress;
        }

        /// <summary>
        /// Called on a write conflict with the server copy as online and the sent copy as local.
        /// Before its enumerator ends it must call Complete, Cancel or Fail on mergeResult.
        /// </summary>
        public delegate IEnumerator                      MergeHandler(MergeBucketResult mergeResult, string online, string local);
        private IEnumerator SyncBucketRoutine(SyncBucketResult result, MergeHandler mergeHandler, string bucketName, string data, MergeType mergeType, int delaySeconds)
        {
            // The debounce delay is waited before the ETag is read, so the ETag of a save that
            // finished meanwhile is the one sent.
            yield return new WaitForSeconds(delaySeconds);
            var bucketData = LoadBucketData(bucketName);
            yield return SyncBucketRoutine(result, mergeHandler, bucketData, bucketName, data, mergeType, 0);
        }

        private IEnumerator SyncBucketRoutine(SyncBucketResult result, MergeHandler mergeHandler, BucketData bucketData, string bucketName, string data, MergeType mergeType, int delaySeconds)
        {

            // A first save passes 0 (its debounce delay is already waited), and a retry after a
            // merge passes 1.
            yield return new WaitForSeconds(delaySeconds);

            // With MergeType.Always, or with no stored ETag, the literal placeholder string is
            // sent instead of an ETag.
            var etag = mergeType == MergeType.Always || bucketData.ETag == null ? "INVALID ETAG" : bucketData.ETag;

            var writeRequest = new WriteCloudSaveRequest(bucketName, data, _nbs.PlayerId, etag);
            yield return _nbs.JsonRequestRoutine(writeRequest);

            // The server's ETag is kept even on a conflict, so the retry after a merge sends the
            // ETag that came with the remote data the handler merged.
            bucketData.ETag = writeRequest.RemoteEtag;

            if (writeRequest.Result == WriteCloudSaveRequest.eResult.Conflict)
            {
                Debug.Log("Data conflict found, call merge handler");
                var mergeResult = new MergeBucketResult();
                yield return mergeHandler(mergeResult, writeRequest.RemoteData, writeRequest.LocalData);
                if (mergeResult.Result == MergeBucketResult.Status.Success)
                {
                    Debug.Log("Merge success - Calling SyncBucketRoutine recursively");
                    // The retry uses IfRequired so that this ETag is sent. Each further conflict
                    // calls the handler again, with no limit on rounds, and the innermost call
                    // finishes the shared result object.
                    yield return SyncBucketRoutine(result, mergeHandler, bucketData, bucketName, mergeResult.Merged, MergeType.IfRequired, 1);
                    yield break;
                }

                if (mergeResult.Result == MergeBucketResult.Status.Cancelled || mergeResult.Result == MergeBucketResult.Status.Fail)
                {
                    Debug.Log("Merge failed");
                    result.Fail();
                    yield break;
                }

                // Reached only when the handler left the merge result InProgress.
                throw new System.Exception("Code should not reach here");
            }

            if (writeRequest.Result == WriteCloudSaveRequest.eResult.Failed)
            {
                Debug.Log("Save failed for unknown reason");
                result.Fail();
                yield break;
            }

            // The ETag is persisted only here, after a write that was neither a conflict nor a
            // failure, so a failed sync leaves the older stored ETag in place.
            SaveBucketData(bucketName, bucketData);
            Debug.Log("Sync routine complete");
            result.Complete();

        }

        /// <summary>
        /// IfRequired sends the stored ETag, while Always sends the placeholder.
        /// </summary>
        public enum MergeType
        {
            IfRequired,
            Always
        }

        // Save a bucket of data to the cloud
        //    `data` should be valid JSON and contain an object.
        //     Will be saved in the cloud under its device ID or a player(account) -id
        public SyncBucketResult SyncBucket(MergeHandler mergeHandler, string bucketName, string data)
        {
            return SyncBucket(mergeHandler, bucketName, data, MergeType.IfRequired);
        }

        /// <summary>
        /// Order matters here. The debounce check runs first and records the schedule even if the
        /// service then turns out to be unavailable. For Debounced and NotAvailable the returned
        /// result is already final; otherwise it completes when the coroutine ends.
        /// </summary>
        public SyncBucketResult SyncBucket(MergeHandler mergeHandler, string bucketName, string data, MergeType mergeType)
        {
            var result = new SyncBucketResult();
            var debounce = Schedule(bucketName);
            if (debounce.Result == ScheduleResult.eResult.Debounced)
            {
                result.Debounce();
                return result;
            }

            if (!_nbs.ServiceAvailable(ServiceName))
            {
                result.NotAvailable();
                return result;
            }

            _runner.Run(SyncBucketRoutine(result, mergeHandler, bucketName, data, mergeType, debounce.RemainingSeconds));
            return result;
        }
    }
}
