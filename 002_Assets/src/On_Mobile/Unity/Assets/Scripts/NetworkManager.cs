/*
 * Runs a two-player match session: it opens the connection, swaps profile and readiness data,
 * relays gameplay actions in both directions and aligns the two clocks. Every message is a byte
 * array whose first byte is a message code, followed by values written with BitConverter at fixed
 * offsets. Incoming data enters HandleReceivedBytesAsync, which handles position, master
 * selection, pause and clock-sync codes at once and hands every other code to
 * HandleReceivedByteArray on the main thread through Loom. Most session state is static
 * (connection, master and readiness flags, clock offset). FindLocalPlayer has to run first; once
 * the peer connects it sends the profile data and starts the clock-sync rounds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkManager : Singleton<NetworkManager>
{
    /// <summary>
    /// One clock-sync sample: the measured round trip and the clock offset derived from it.
    /// CompleteSync sorts these by ping so it can take the lowest-latency sample.
    /// </summary>
    private class PingTimePair
    {
        public readonly float ping;
        public readonly float timediff;

        public PingTimePair(float timediff, float ping)
        {
            this.timediff = timediff;
            this.ping = ping;
        }
    }

    public delegate void EventHandler();
    public delegate void EventHandlerFloat(float value);
    public delegate void EventHandler2Float(float value1, float value2);
    public delegate void EventHandler3Float(float value1, float value2, float value3);
    public delegate void EventHandler4Float(float value1, float value2, float value3, float value4);

    /// <summary>
    /// Requests per sync batch; ReceiveTimeSync compares NumberOfSyncSend against this to decide
    /// when the batch is complete.
    /// </summary>
    private const int NumberOfSyncLoops = 3;
    public static event EventHandlerFloat RemoteJumpForDive;
    public static event EventHandlerFloat RemoteJumpForKick;
    public static event EventHandlerFloat OpponentHealthReceived;
    public static event EventHandlerFloat OpponentSuperFillReceived;
    public static event EventHandler2Float SuperPowerTouch2dReceived;
    public static event EventHandler3Float RemoteLocationReceived;
    public static event EventHandler RemoteUsedSuperPower;
    public static event EventHandler ConnectionClosed;
    public static event EventHandler OpponentReady;
    public static event EventHandler ReadyForFight;
    public static event EventHandler SuperPowerTouchReceived;
    public static event EventHandler RemoteWantsNextMatch;
    /// <summary>
    /// Set true only by the PlayerConnected handler. HandleReceivedByteArray drops every message
    /// while this is false.
    /// </summary>
    public static bool IsConnectedToPeer { get; private set; }
    public OpponentHolder OpponentData { get; private set; }
    public string OpponentDeviceId { get; private set; }
    public static bool IsLocalPlayerReady { get; private set; }
    public static bool IsOpponentReady { get; private set; }
    /// <summary>
    /// Decided by codes 11 and 10. The master reports its own clock as SyncedTime, picks the map,
    /// and is the only side that sends time remaining and end results.
    /// </summary>
    public static bool IsMasterClient { get; private set; }
    private bool RemoteLeftFirst;
    public static bool ReadyForFightMe = false;
    public static bool ReadyForFightOpponent;
    	
    /// <summary>
    /// Milliseconds since UTC midnight at the moment FindLocalPlayer ran. It is sent as code 11 and
    /// compared with the opponent's value to choose the master.
    /// </summary>
    private int FindPlayerCalledTime = 0;
    private int OpponentFindPlayerCalledTime;

    private int numberOfLateMessages = 0;

    /// <summary>
    /// Time.time of the last message received. SendPeerPosition stops sending once nothing has
    /// arrived for more than half a second.
    /// </summary>
    private float LastMessageTime;

    /// <summary>
    /// Parse failures in iOSVersion produce 0, so on those systems this returns false.
    /// </summary>
    public static bool NetworkPossible()
    {
        return iOSVersion >= 7;
    }


    /// <summary>
    /// Starts at float.MinValue so that the first position packet is always accepted. After that,
    /// only packets with a newer sender timestamp get through.
    /// </summary>
    private float LastPosSyncTime = float.MinValue;

    private static GameCenterMatch Match;

    /// <summary>
    /// Drops any existing match before looking for a new one. The handlers are attached to each new
    /// Match instance.
    /// </summary>
    public void FindLocalPlayer()
    {
        DisconnectFromPeers();
        FindPlayerCalledTime = (int)DateTime.UtcNow.TimeOfDay.TotalMilliseconds;
        Match = GameCenterMatch.Find();
        // The code's own note treats this callback as running off the main thread, which is why
        // HandleReceivedBytesAsync marshals most codes.
        Match.DataReceived += HandleReceivedBytesAsync;
        Match.PlayerConnected += () =>
        {
            IsConnectedToPeer = true;
            // Codes 3, 4, 5 and 6 write into OpponentData, so a fresh holder is created before our
            // own profile data is sent and the exchange begins.
            OpponentData = new OpponentHolder(string.Empty, 0, 0, 0);
            ResetNetworkBoolsForANewGame();
            SendMyProfileData();
            // Starts the first sync batch. Until it completes, TimeDiff keeps its previous value,
            // which is zero on first use.
            AskTimeSync();
            Singleton<MainMenuHandler>.Instance.GoToState(MainMenuHandler.MenuStages.RaceSelect);
        };
        // Marshalled to the main thread because the reset loads a scene. The flag check skips the
        // reset when DisconnectFromPeers has already cleared the connection.
        Match.PlayerDisconnected += () => Loom.QueueOnMainThread(() =>
        {
            if (IsConnectedToPeer)
            {
                ResetAllNetworkToMainPage();
            }
        });
    }

    /// <summary>
    /// Leaves the match alone when none exists, but it always clears the reference and the
    /// connected flag.
    /// </summary>
    public static void DisconnectFromPeers()
    {
        if (Match != null)
        {
            Match.Disconnect();
        }
        Match = null;
        IsConnectedToPeer = false;
    }

    /// <summary>
    /// Quietly does nothing when there is no match. Position and time-remaining updates pass
    /// reliable = false; everything else uses the reliable default.
    /// </summary>
    public void SendMessegeToPeer(byte[] byteArray, bool reliable = true)
    {
        if (Match != null)
        {
            Match.SendData(byteArray, reliable);
        }
    }
    
    /// <summary>
    /// Clears only the per-game readiness flags; IsMasterClient and the clock offset are kept.
    /// </summary>
    public void ResetNetworkBoolsForANewGame()
    {
        print("Network:ResetNetworkBoolsForANewGame");
        IsOpponentReady = false;
        IsLocalPlayerReady = false;
        ReadyForFightMe = false;
        ReadyForFightOpponent= false;
        RemoteLeftFirst = false;
    }

    /// <summary>
    /// Loads the main menu scene, so it must be called from the main thread.
    /// </summary>
    public void ResetAllNetworkToMainPage()
    {
        print("Network:ResetAllNetworkToMainPage");
        DisconnectFromPeers();
        AdManager.ShowBanner(false, true);
        MainMenuHandler.FirstTimeMenu = true;
        Application.LoadLevel("MainMenu01");
        
    }


    /// <summary>
    /// Copies the raw UTF-16 code units, two bytes per char, so "ab" becomes 4 bytes. GetString
    /// reverses this.
    /// </summary>
    public static byte[] GetBytes(string str)
    {
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }

    /// <summary>
    /// index skips the leading message code. A 9-byte message read from index 1 gives 8 bytes,
    /// which is 4 chars.
    /// </summary>
    public static string GetString(byte[] bytes, int index = 0)
    {
        char[] chars = new char[(bytes.Length - index) / sizeof(char)];
        System.Buffer.BlockCopy(bytes, index, chars, 0, bytes.Length - index);
        return new string(chars);
    }

    private void HandleReceivedBytesAsync(byte[] byteArray)
    {
        LastMessageTime = Time.time;
        switch (byteArray[0])
        {
            case 2://SendPeerPosition
                //For some reason (probably a bug in gamecenter),intancely stale messages are receieved from the opponent
                float TimeStamp = BitConverter.ToSingle(byteArray, 13);
                if (TimeStamp <= LastPosSyncTime)
                {
                    return;
                }
                LastPosSyncTime = TimeStamp;

                float x = BitConverter.ToSingle(byteArray, 1);
                float y = BitConverter.ToSingle(byteArray, 5);
                float r = BitConverter.ToSingle(byteArray, 9);
                if (RemoteLocationReceived != null)
                {
                    RemoteLocationReceived(x, y, r);
                }
                break;
            case 11://FindPlayerCallTime
			
                // Tracing the comparison: if the received time is 4000 and ours is 5000, then 4000
                // < 5000 and this side becomes master. The later caller of FindLocalPlayer wins.
                // On a tie, device IDs decide. If code 10 hasn't arrived yet, OpponentDeviceId is
                // null and CompareTo returns positive. Code 10 repeats the tie-break once the ID
                // arrives.
                int ReceivedTime = BitConverter.ToInt32(byteArray,1);
                OpponentFindPlayerCalledTime = ReceivedTime;
                if (ReceivedTime == FindPlayerCalledTime)
                {
                    IsMasterClient = SystemInfo.deviceUniqueIdentifier.CompareTo(OpponentDeviceId) > 0;
                }
                else
                {
                    IsMasterClient = BitConverter.ToInt32(byteArray, 1) < FindPlayerCalledTime;
                }
                print("Is MasterClient " + IsMasterClient);
                break;
           
            case 19://SendPauseGame
                ExitToMainMenuHelper.RemotePauseClose = byteArray[1] == 1;
                break;
             // A sync request: reply at once with our unscaled time as code 23.
             case 22:
                SendTimeSync();
                break;
             // A sync reply carrying the peer's unscaled time at offset 1.
             case 23:
                ReceiveTimeSync(BitConverter.ToSingle(byteArray, 1));
                break;
			#region Thread handling
            /// All the following are sent and received at least sometimes while some animations are running. This causes Unity to thrown an exception and freeze to occur.
            /// To avoid this we don't perform any operations that could access certain Unity data types in the background thread. Instead we delegate the operation to the main Unity thread with the "Loom:QueueOnMainThread" function
            default:              
                // The lambda captures byteArray and processes it on a later main-thread tick.
                Loom.QueueOnMainThread(() =>
                {
                    HandleReceivedByteArray(byteArray);
                   
                });
                break;

            #endregion
         }
        
    }

    /// <summary>
    /// Null or empty arrays, and anything that arrives after the connection flag has been cleared,
    /// are discarded.
    /// </summary>
    private void HandleReceivedByteArray(byte[] byteArray)
    {
         if(byteArray == null || byteArray.Length == 0 || !IsConnectedToPeer)
        {
            Debug.LogWarning("HandleReceivedByteArray Empty byte array received");
          return;
        }

        switch (byteArray[0])
        {
            case 0://SendJumpForDive
                if (RemoteJumpForDive != null)
                {
                    RemoteJumpForDive(BitConverter.ToSingle(byteArray, 1));
                }
                break;
            case 18://SendJumpForKick
                if(RemoteJumpForKick != null)
                {
                    RemoteJumpForKick(BitConverter.ToSingle(byteArray, 1));
                }
                break;
            case 1:
                if (RemoteUsedSuperPower != null)
                {
                    RemoteUsedSuperPower();
                }  
                break;
            case 3://SendMyProfileData 
                // The name occupies everything after the code byte as UTF-16, so its length comes
                // from the message length.
                OpponentData.FullName = GetString(byteArray, 1);
                break;
            case 4://SendMyProfileData
                OpponentData.Level = BitConverter.ToInt32(byteArray, 1);
                break;
            case 5://SendMyProfileData
                // Code 5 layout is width at 1, height at 5, and PNG bytes from offset 9 to the
                // end.
                int width = BitConverter.ToInt32(byteArray, 1);
                int height = BitConverter.ToInt32(byteArray, 5);
                Texture2D profilePic = new Texture2D(width, height);
                byte[] bytes = new byte[byteArray.Length - 9];
                System.Array.Copy(byteArray, 9, bytes, 0, bytes.Length);
                profilePic.LoadImage(bytes);
                OpponentData.ProfilePic = profilePic;
                break;
            case 6://SendReadySignal
                // Ready signals are sent twice by Resend, so the second copy is ignored here.
                if (IsOpponentReady)
                {
                    return;
                }

                int raceIndex = BitConverter.ToInt32(byteArray, 1);
                int eggGuyIndex = BitConverter.ToInt32(byteArray, 5);
                // The sender's race index and in-race index select the same entry from the local
                // EggTypeManager lists.
                OpponentData.OpponentEggGuy = Singleton<EggTypeManager>.Instance.EggRace[raceIndex].GuyList[eggGuyIndex];               
                IsOpponentReady = true;
                // If we haven't chosen yet, a countdown starts and ForceStart is scheduled in 10
                // seconds. SendReadySignal cancels it if the player readies first.
                if (!IsLocalPlayerReady)
                {
                    
                    Singleton<MainMenuHandler>.Instance.TopBarGuiHandlerRef.StartMultiTimer();
					Invoke("ForceStart",10);
                }
                else
                {
					FightSearcherLink.VersusHandle.StartMultiOpponent();
                }
                break;
            case 7://SendHealthAmonth
                if (OpponentHealthReceived != null)
                {
                    OpponentHealthReceived(BitConverter.ToSingle(byteArray, 1));
                }
                break;
            case 8://SendSuperFillAmonth
                if (OpponentSuperFillReceived != null)
                {
                    OpponentSuperFillReceived(BitConverter.ToSingle(byteArray, 1));
                }
                break;
            case 9://SendReadyForFight
                if (!IsMasterClient)
                {
                    // The non-master derives the map from the master's SyncedTime. For example,
                    // 123.7 casts to 123, and with 4 maps 123 % 4 = 3. The master computed the
                    // same value from the same float. This runs before the duplicate check, so the
                    // resent copy writes the same value again.
                    Singleton<MapManager>.Instance.NetworkPreset = (int)BitConverter.ToSingle(byteArray, 1) % Singleton<MapManager>.Instance.MapList.Length;
                }
                if (ReadyForFightOpponent)
                {
                    return;
                }
                ReadyForFightOpponent = true;
                // ReadyForFight fires on whichever side's flag is set second, either here or in
                // SendReadyForFight.
                if (ReadyForFightMe && ReadyForFight != null)
                {
                    ReadyForFight();
                }
                break;
            case 10://SendMyProfileData
                OpponentDeviceId = GetString(byteArray,1);
                // Completes the tie-break deferred by code 11 once the opponent's ID is known.
                if (OpponentFindPlayerCalledTime == FindPlayerCalledTime)
                {
                    IsMasterClient = SystemInfo.deviceUniqueIdentifier.CompareTo(OpponentDeviceId) > 0;
                }
                break;
            case 13://SendSuperPowerTouch2D
                if (SuperPowerTouch2dReceived != null)
                {
                    SuperPowerTouch2dReceived(BitConverter.ToSingle(byteArray, 1), BitConverter.ToSingle(byteArray, 5));
                }
                break;
            case 14://SendSuperPowerTouch
                if (SuperPowerTouchReceived != null)
                {
                    SuperPowerTouchReceived();
                }
                break;
            case 15://SendTimeRemaining
                GameManager.Instance.SetRemoteTimeRemaining(BitConverter.ToSingle(byteArray, 1));
                break;
            case 16://SendEndGameResult
                MatchManager.Instance.ReceiveRemoteMatchEnd(byteArray[1]);
                break;
            case 17://SendGotoNextMatch
                if (RemoteWantsNextMatch != null)
                {
                    RemoteWantsNextMatch();
                }
                break;
            case 20://SendRemoteLeftTheGame
                
                RemoteLeftFirst = true;
                ResetAllNetworkToMainPage();
                print("Network: Received remote left the game");
                break;
            case 21://SendGoToMainMenu
                ResetNetworkBoolsForANewGame();
                // Time scale is restored before the scene load. The peer connection is kept,
                // unlike with code 20.
                Time.timeScale = 1;
                AdManager.ShowBanner(false, true);
                Application.LoadLevel("MainMenu01");               
                break;
            default:
                Debug.LogWarning("HandleDidReceiveHelper got code " + byteArray[0]);
                break;
        }
    }

    /// <summary>
    /// Runs 10 seconds after the opponent is ready if the local player still hasn't readied, and
    /// sends the currently chosen character.
    /// </summary>
    private void ForceStart()
    {
        SendReadySignal();
        FightSearcherLink.VersusHandle.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends codes in this order: 11 (find time), 3 (name), 4 (level), 5 (picture, only when it
    /// isn't the default), then 10 (device ID). Each is a separate reliable message.
    /// </summary>
    private void SendMyProfileData()
    {
        byte[] byteArray  = BitConverter.GetBytes(FindPlayerCalledTime);
        byte[] data = new byte[byteArray.Length + 1];
        data[0] = 11;
        byteArray.CopyTo(data, 1);
        SendMessegeToPeer(data);

        //FullName
        byteArray = GetBytes(FacebookManager.Instance.GetShortName());
        data = new byte[byteArray.Length + 1];
        data[0] = 3;
        byteArray.CopyTo(data, 1);
        SendMessegeToPeer(data);

        //Level
        byteArray = BitConverter.GetBytes(ObjManager.CurrentLevel);
        data = new byte[byteArray.Length + 1];
        data[0] = 4;
        byteArray.CopyTo(data, 1);
        SendMessegeToPeer(data);

        //ProfilePic
        if (FacebookManager.ProfilePic != FacebookManager.Instance.DefaultProfilePic)
        {
            byte[] pictureBytes = FacebookManager.ProfilePic.EncodeToPNG();
            // The picture message is the code byte, then two 4-byte ints for width and height,
            // then the PNG bytes, so the header is 9 bytes.
            data = new byte[pictureBytes.Length + 9];
            data[0] = 5;
            System.BitConverter.GetBytes(FacebookManager.ProfilePic.width).CopyTo(data, 1);
            System.BitConverter.GetBytes(FacebookManager.ProfilePic.height).CopyTo(data, 5);
            pictureBytes.CopyTo(data, 9);
            SendMessegeToPeer(data);
        }

        //DeviceId
        byteArray = GetBytes(SystemInfo.deviceUniqueIdentifier);
        data = new byte[byteArray.Length + 1];
        data[0] = 10;
        byteArray.CopyTo(data, 1);
        SendMessegeToPeer(data);
    }

    public void SendReadySignal()
    {
        // Cancels any pending forced start, because the player has now chosen.
        CancelInvoke("ForceStart");
        IsLocalPlayerReady = true;
        // 9 bytes: code, race index at 1, in-race index at 5.
        byte[] data = new byte[1 + sizeof(int)*2];
        data[0] = 6;
        BitConverter.GetBytes(Singleton<UserManager>.Instance.ChoosenEggGuy.Race.Index).CopyTo(data, 1);
        BitConverter.GetBytes(Singleton<UserManager>.Instance.ChoosenEggGuy.indexInRace).CopyTo(data, 5);
        
        SendMessegeToPeer(data);
        // A second copy is sent half a second later; the receiver ignores it through
        // IsOpponentReady.
        StartCoroutine(Resend(data));
    }

    public void SendSuperPowerTouch2D(float x, float y)
    {
        if (!IsConnectedToPeer)
            return;
        byte[] data = new byte[1 + 2 * sizeof(float)];
        data[0] = 13;
        BitConverter.GetBytes(x).CopyTo(data, 1);
        BitConverter.GetBytes(y).CopyTo(data, 5);
        SendMessegeToPeer(data);
    }

    public void SendSuperPowerTouch()
    {
        if (!IsConnectedToPeer)
            return;
        byte[] data = new byte[1];
        data[0] = 14;
        SendMessegeToPeer(data);
    }

    public void SendJumpForDive(float screenPositionNormalized)
    {
        byte[] data = new byte[1 + sizeof(float)];
        data[0] = 0;
        BitConverter.GetBytes(screenPositionNormalized).CopyTo(data, 1);
        SendMessegeToPeer(data);
    }

    public void SendJumpForKick(float angle)
    {
        byte[] data = new byte[1 + sizeof(float)];
        data[0] = 18;
        BitConverter.GetBytes(angle).CopyTo(data, 1);
        SendMessegeToPeer(data);
    }

    /// <summary>
    /// Position is sent unreliably with a SyncedTime stamp, so the receiver can drop packets older
    /// than the last one it accepted.
    /// </summary>
    public void SendPeerPosition(float x, float y, float r)
    {
        // Stops sending when no message has been received for over 0.5 s.
        if (LastMessageTime < Time.time - 0.5f)
        {
            return;
        }
      
        // 17 bytes: code, then four 4-byte floats (x, y, rotation, timestamp).
        byte[] data = new byte[1 + 16];
        data[0] = 2;
        BitConverter.GetBytes(x).CopyTo(data, 1);
        BitConverter.GetBytes(y).CopyTo(data, 5);
        BitConverter.GetBytes(r).CopyTo(data, 9);
        BitConverter.GetBytes(SyncedTime).CopyTo(data, 13);
        SendMessegeToPeer(data, false);
    }

    public void SendPeerSuperPower()
    {
        byte[] data = new byte[1];
        data[0] = 1;
        SendMessegeToPeer(data);
    }

    public void SendHealthAmonth(float health)
    {
        byte[] data = new byte[1 + sizeof(float)];
        data[0] = 7;
        BitConverter.GetBytes(health).CopyTo(data, 1);
        SendMessegeToPeer(data);
    }

    public void SendSuperFillAmonth(float fillAmonth)
    {
        byte[] data = new byte[1 + sizeof(float)];
        data[0] = 8;
        BitConverter.GetBytes(fillAmonth).CopyTo(data, 1);
        SendMessegeToPeer(data);
    }

    public void SendReadyForFight()
    {
        byte[] data = new byte[1 + sizeof(float)];
        data[0] = 9;
        BitConverter.GetBytes(SyncedTime).CopyTo(data, 1);
        // The master sets its own map preset from the same SyncedTime value it sends, so both
        // sides compute the same index.
        if (IsMasterClient)
        {
            Singleton<MapManager>.Instance.NetworkPreset = (int)SyncedTime % Singleton<MapManager>.Instance.MapList.Length;
        }
        SendMessegeToPeer(data);
        StartCoroutine(Resend(data));
        ReadyForFightMe = true;
        if (ReadyForFightOpponent)
        {
            if (ReadyForFight != null)
            {
                ReadyForFight();
            }
        }
    }
    
    /// <summary>
    /// Sends one extra copy after 0.5 s. Receivers of codes 6 and 9 ignore the duplicate.
    /// </summary>
    IEnumerator Resend(byte[] byteArray)
    {
        yield return new WaitForSeconds(0.5f);
        SendMessegeToPeer(byteArray);
    }

    public void SendTimeRemaining(float timeRemaining)
    {
        if (!IsConnectedToPeer || !IsMasterClient)
        {
            return;
        }
        byte[] data = new byte[1 + sizeof(float)];
        data[0] = 15;
        BitConverter.GetBytes(timeRemaining).CopyTo(data, 1);
        // Sent only by the master, and unreliably.
        SendMessegeToPeer(data, false);
    }

    public void SendEndGameResult(byte result)
    {
        if (!IsConnectedToPeer || !IsMasterClient)
        {
            return;
        }
        byte[] data = new byte[1 + 1];
        data[0] = 16;
        data[1] = result;
        SendMessegeToPeer(data);
    }

    public void SendGotoNextMatch()
    {
        if (!IsConnectedToPeer)
        {
            return;
        }
        byte[] data = new byte[1];
        data[0] = 17;
        SendMessegeToPeer(data);
        // Moving to the next match also re-sends our ready signal with the current character
        // choice.
        SendReadySignal();
    }

    public void SendPauseGame(bool paused)
    {
        if (!IsConnectedToPeer)
        {
            return;
        }
        byte[] data = new byte[1 + 1];
        data[0] = 19;
        // Encoded as 1 or 0; the receiver treats only 1 as paused.
        if (paused)
        {
            data[1] = 1;
        }
        else
        {
            data[1] = 0;
        }
        SendMessegeToPeer(data);
    }
    /// <summary>
    /// Tells the peer we are leaving; SendRemoteLeftTheGame does nothing when there is no
    /// connection.
    /// </summary>
    private void OnApplicationQuit()
    {
        SendRemoteLeftTheGame();
    }

	public void SendRemoteLeftTheGame()
	{
        if (!IsConnectedToPeer)
        {
            return;
        }
		
		byte[] data = new byte[1];
		data[0] = 20;
		SendMessegeToPeer(data);
		Debug.Log("Network: Send remote left the game");
	}
    public void SendGoToMainMenu()
    {
        if (!IsConnectedToPeer)
        {
            return;
        }
        byte[] data = new byte[1];
        data[0] = 21;
        SendMessegeToPeer(data);
    }

     #region Clock Syncronization


    /// <summary>
    /// Offset added to local unscaled time on the non-master side. Each sync reply overwrites it,
    /// and CompleteSync may replace it with the best sample.
    /// </summary>
    private static float TimeDiff;

    /// <summary>
    /// Counts requests sent in the current batch; CompleteSync resets it to zero.
    /// </summary>
    private byte NumberOfSyncSend;

    private List<PingTimePair> TimeDiffArray;

    private bool syncInProgress;

    /// <summary>
    /// The master's clock is the reference, and the other side shifts its own clock by TimeDiff.
    /// Both use unscaled time, so pausing through timeScale does not skew it.
    /// </summary>
    public static float SyncedTime
    {
        get 
        {
            if (IsMasterClient)
            {
                return Time.unscaledTime;
            }
          return Time.unscaledTime + TimeDiff; 
        }
    }
 

    private float SyncSendTime;
    /// <summary>
    /// Only one request is outstanding at a time. The next request is sent from ReceiveTimeSync
    /// after the reply, so SyncSendTime matches the current request.
    /// </summary>
    private void AskTimeSync()
    {
        syncInProgress = true;
        NumberOfSyncSend++;
        SyncSendTime = Time.unscaledTime;
        byte[] data = new byte[1];
        data[0] = 22;
        SendMessegeToPeer(data);
    }

    private void SendTimeSync()
    {
        byte[] data = new byte[1 + sizeof(float)];
        data[0] = 23;
        BitConverter.GetBytes(Time.unscaledTime).CopyTo(data, 1);
        SendMessegeToPeer(data);
    }

    private void ReceiveTimeSync(float timeReceived)
    {

        if (TimeDiffArray == null)
        {
            TimeDiffArray = new List<PingTimePair>(NumberOfSyncLoops);
        }
        // Worked example: request sent at 10.0 and reply received at 10.2 gives ping 0.2 and
        // margin 0.1. If the peer stamped 50.0, its clock now reads about 50.1, so TimeDiff = 50.1
        // - 10.2 = 39.9.
        float ping = Time.unscaledTime - SyncSendTime;
        float margin = ping / 2;
        float thisPingTimeReceived = timeReceived + margin;
        TimeDiff = thisPingTimeReceived - Time.unscaledTime;
        TimeDiffArray.Add(new PingTimePair(TimeDiff, ping));
        print("Ping is " + ping + " TimeDiff is " + TimeDiff);
        // After three samples the batch is evaluated; otherwise another request goes out.
        if (NumberOfSyncSend == NumberOfSyncLoops)
        {
           CompleteSync();
        }
        else
        {
            AskTimeSync();
        }
    }

    private void CompleteSync()
    {
        // The samples are sorted by ascending ping. If the best round trip is under 100 ms, its
        // offset is used. Otherwise the last sample's offset is kept (unless it is exactly zero)
        // and a new batch of three starts. Batches repeat until a fast sample appears.
        TimeDiffArray.Sort((x, y) => x.ping.CompareTo(y.ping));
        bool SmallPingFound = TimeDiffArray[0].ping < 0.1f;
        if(SmallPingFound || TimeDiff == 0)
        {
            TimeDiff = TimeDiffArray[0].timediff;
        }
        print("time diff is " + TimeDiff);
        // Clears the batch state so the next AskTimeSync starts counting from one.
        SyncSendTime = 0;
        NumberOfSyncSend = 0;
        TimeDiffArray = null;
        if(!SmallPingFound)
        {
            AskTimeSync();
        }
        else
        {
            syncInProgress = false;
        }
    }

    /// <summary>
    /// Packs the synchronized time into a single byte: the position within a 2 second window,
    /// at a resolution of 8 milliseconds.
    /// </summary>
    /// <returns>modulated time</returns>
    private byte GetByteTime()
    {
        // Example: SyncedTime 13.5 gives 13.5 % 2 = 1.5, then 1500 / 8 = 187.5, truncated to 187.
        // Because the offset is below 2, the result stays under 250 and fits in a byte.
        return (byte)((SyncedTime % 2) * 1000 / 8);
    }

    /// <summary>
    /// Rebuilds a full time at or after now that has the packed offset. Example: now 15.8, packed
    /// 187 gives 1.496. The window base is 14, so 14 + 1.496 = 15.496. Since 1.8 &gt; 1.496, 2 is
    /// added to give 17.496.
    /// </summary>
    private float GetRealTimeFromByte(byte byteTime)
    {
        float realTime = SyncedTime;
        float packedOffset = byteTime * 8f / 1000f;
        float currentOffset = SyncedTime % 2;
        realTime = (realTime - currentOffset) + packedOffset;
        if(currentOffset > packedOffset)
        {
            realTime += 2;
        }
        return realTime;
    }

  


    #endregion


    #region NetworkStatsReporting




    private void Log(string logText)
    {
        print(logText);
    }

    /// <summary>
    /// Strips the "iPhone OS " prefix and parses the text before the first dot, so "iPhone OS 8.1"
    /// gives 8. On a failed parse, TryParse writes 0, replacing the initial -1.
    /// </summary>
    public static float iOSVersion
    {
        get
        {
            float iosVersion = -1;
            string version = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);

            int dotIndex = version.IndexOf('.');
            float.TryParse(dotIndex > 0 ? version.Substring(0, dotIndex) : version, out iosVersion);

            return iosVersion;
        }
    }
    #endregion
}
