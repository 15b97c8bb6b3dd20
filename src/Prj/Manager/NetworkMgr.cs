/*
 * Sends one HTTP POST at a time and routes the response by request type. setPost stores the
 * address, form fields, type and compression flag and marks a request pending. The next Update
 * starts the POST coroutine only when no connection is in flight, raising GLOBAL.bConnect first.
 * The coroutine polls until the request ends and maps its final state to an error code.
 * WaitForRequest then reads the body as UTF-8, decompressing it when asked, and stores or parses
 * it by type. WaitForRequest also clears the connection and loading flags and hides the loading
 * indicator in every case, so the next setPost is accepted.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Utilities.Encoders;
using Prj.Networks;
using BestHTTP;
using BestHTTP.Decompression.Zlib;
using UnityEngine;
using ELNOVO.Global;
using ELNOVO.Manager;


#pragma warning disable

namespace Prj.Manager
{
    public class NetworkMgr : MonoBehaviour
    {
        public static NetworkMgr Inst;
        /// <summary>
        /// Marks a request stored by setPost that Update has not started yet.
        /// </summary>
        bool bNetwork;

        /// <summary>
        /// Chooses what WaitForRequest does with the response body.
        /// </summary>
        DEFINE.NETWORK post_type;

        /// <summary>
        /// True means the response body is gzip-compressed and is decompressed before it is read.
        /// </summary>
        bool bZip;
        /// <summary>
        /// Records whether setPost showed the loading indicator; WaitForRequest hides the indicator
        /// after every response either way.
        /// </summary>
        bool bLoading;

        string sUrl;
        Dictionary<string, object> dPost;

        void Awake()
        {
            Inst = this;

            bNetwork = false;
        }

        void Update()
        {
            if (bNetwork && !GLOBAL.bConnect)
            {               
                // Raising bConnect before the coroutine starts makes setPost and later frames hold
                // off until WaitForRequest lowers it.
                GLOBAL.bConnect = true;
                bNetwork = false;

                StartCoroutine(POST_HTTP(sUrl, dPost));
            }
        }

        public void setPost(string url, Dictionary<string, object> post, DEFINE.NETWORK type, bool _bZip, bool _bLoading = true)
        {
            // While a request is queued or in flight, further calls are dropped, not queued.
            if (bNetwork || GLOBAL.bConnect) { return; }

            bLoading = _bLoading;

            if (bLoading)
            {
                SceneMgr.Inst.PlayLoading(true);
            }

            sUrl = url;

            dPost = null;
            dPost = post;

            bZip = _bZip;

            post_type = type;

            bNetwork = true;
        }

        IEnumerator POST_HTTP(string url, Dictionary<string, object> post)  //-> all POST
        {
            HTTPRequest webHttp = new HTTPRequest(new Uri(url), HTTPMethods.Post);

            foreach (KeyValuePair<string, object> item in post)
            {
                // Form values must be strings; the cast throws for any other type.
                webHttp.AddField(item.Key, (string)item.Value);
            }

            webHttp.Send();
            webHttp.Timeout = TimeSpan.FromSeconds(10);

            // Polls ten times a second; any state not below Finished ends the wait, including
            // error and timeout states.
            while (webHttp.State < HTTPRequestStates.Finished)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Called directly rather than yielded, so the response is handled in the same frame
            // the wait ends.
            WaitForRequest(Https_State(webHttp), webHttp);            
        }

        void WaitForRequest(int _error, HTTPRequest https)
        {
            try
            {
                // Only code 0 reads the body; code 1 for failure states and -1 for any other state
                // are only logged.
                if ( _error == 0)
                {
                    // Cleared for every successful response; only a GAME_START response fills it
                    // again, so after any other type it stays null.
                    GLOBAL.sResultData = null;
                    //-------------------------- Decompression GZip Starts ---
                    MemoryStream inMS = new MemoryStream(https.Response.Data);
                    Stream csStream;

                    if (bZip == false)
                    {
                        csStream = inMS;
                    }
                    else
                    {
                        // Decompresses while reading, so ReadToEnd returns the inflated text.
                        csStream = new GZipStream(inMS, CompressionMode.Decompress);
                    }

                    StreamReader sr = new StreamReader(csStream, System.Text.Encoding.UTF8);

                    string resultStr = sr.ReadToEnd();

                    // Types without a case here are read and then dropped.
                    switch (post_type)
                    {
                        case DEFINE.NETWORK.GAME_START:
                            {
                                GLOBAL.sResultData = resultStr;
                            }
                            break;

                        case DEFINE.NETWORK.BUY_WEAPON_CASH:
                            {
                                JsonParser.GetBuyWeaponCash(resultStr);
                            }
                            break;

                        case DEFINE.NETWORK.BUY_WEAPON_COIN:
                            {
                                JsonParser.GetBuyWeaponCoin(resultStr);
                            }
                            break;

                        case DEFINE.NETWORK.AD_REWARD:
                            {
                                JsonParser.GetAdReward(resultStr);
                            }
                            break;
                    }
                }
                else
                {                  
                    Debug.Log("WWW Error: " + _error);
                }
            }
            catch (Exception e)
            {
                // Exceptions from reading or parsing are logged and swallowed, so the flag resets
                // below still run.
                Debug.Log("exception = " + e);
            }

            // These resets run after success, failure and exception alike; if bConnect stayed
            // raised, setPost would drop every later call.
            GLOBAL.bLoading = false;
            GLOBAL.bConnect = false;

            SceneMgr.Inst.PlayLoading(false);
        }

        /// <summary>
        /// Maps the final request state: 0 for Finished, 1 for error, abort and both timeout
        /// states, -1 for anything else.
        /// </summary>
        int Https_State(HTTPRequest webHttp)
        {
            int iError = -1;

            switch (webHttp.State)
            {
                case HTTPRequestStates.Finished:           //Responsed
                    {
                        iError = 0;
                    }
                    break;

                case HTTPRequestStates.Error:
                case HTTPRequestStates.Aborted:
                case HTTPRequestStates.ConnectionTimedOut:
                case HTTPRequestStates.TimedOut:
                    {
                        iError = 1;
                    }
                    break;
            }

            return iError;
        }      

        /// <summary>
        /// Returns true only for the four NAT punch-through results listed; every other result,
        /// including Error and both public IP results, returns false.
        /// </summary>
        public bool TestConnection()
        {
            ConnectionTesterStatus testResult = Network.TestConnection();
            bool CONNECTIONABLE = false;
            bool UNSUPPORTED = false;
            {
                switch (testResult)
                {

                    case ConnectionTesterStatus.Error:
                        CONNECTIONABLE = true;
                        break;

                    case ConnectionTesterStatus.Undetermined:
                        CONNECTIONABLE = false;
                        break;

                    case ConnectionTesterStatus.PublicIPIsConnectable:
                        UNSUPPORTED = false;
                        CONNECTIONABLE = true;
                        break;

                    case ConnectionTesterStatus.PublicIPPortBlocked:
                        UNSUPPORTED = false;
                        break;

                    case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
                        UNSUPPORTED = true;
                        CONNECTIONABLE = true;
                        break;

                    case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric:
                        UNSUPPORTED = true;
                        CONNECTIONABLE = true;
                        break;

                    case ConnectionTesterStatus.NATpunchthroughFullCone:
                    case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
                        UNSUPPORTED = true;
                        CONNECTIONABLE = true;
                        break;
                }
            }

            return UNSUPPORTED;
        }
    }
}
