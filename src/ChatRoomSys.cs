/*
 * Keeps the client's chat state and builds its chat packets. Incoming messages go through
 * SetChatRoomData, which drops blocked channels and senders, puts each message at the front of its
 * channel list and of list 0, and trims the lists to MAX_CHAT. It also passes channel 5 to the
 * private-chat table, where each partner has one slot, and rebuilds the merged list shown in the
 * "all" view (channel 100). Outgoing Send*MSG methods share the repeat-message throttle in
 * MsgStrBasicCheck (CheckRepeatStr, SendMsgCount, LockTime) and push fields into TPacket in wire
 * order before GSocket.SendMsg. Voice clips are recorded from the microphone, Speex-encoded and
 * zlib-compressed into encodeInfo, and sent, while playback loads or downloads a file into Mp3Info
 * and decodes it in PlaySound. The block list persists through PlayerPrefs as JSON, loaded in Init
 * and replaced by the server's reply in RCV008_054.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(AudioSource))]
public class ChatRoomSys : Singleton<ChatRoomSys> {
	/// <summary>
	/// Stages of the voice-message flow: StartRecordSound proceeds only in Recording,
	/// StopRecordSound moves to Sending, SendAudioMSG sets Block when throttled, and
	/// CheckRecordSound sends a record request only from CanReady.
	/// </summary>
	public enum EChatroom_Record_Status : byte {
		CanReady = 0,
		Ready,
		Recording,
		Sending,
		Block,
	};

	public const string BTN_GREEN = "but02";
	public const string BTN_RED = "but03";
	/// <summary>
	/// Seconds added to server time for both the repeat-message LockTime and the voice
	/// EndingBlockTime.
	/// </summary>
	public const byte BLOCK_TIME = 10;

	/// <summary>
	/// Serves two purposes: the most messages a channel list keeps, and the clip length in seconds
	/// passed to Microphone.Start.
	/// </summary>
	public const int MAX_CHAT = 10;
	/// <summary>
	/// Number of private-chat slots, one per conversation partner, and also the size of
	/// privateNewMSGAy.
	/// </summary>
	public const int MAX_PERSON = 30;

	/// <summary>
	/// Size of the per-channel arrays; index 0 also receives a copy of every stored message, so it
	/// is the combined history.
	/// </summary>
	public const byte MAX_CHANNEL = 7;
	public const byte CHANNAEL_DEFAULT = 0;

	/// <summary>
	/// First text id of the preset text box; SetTextBox reads MAX_TEXTBOX_COUNT consecutive ids
	/// from here.
	/// </summary>
	public const uint TEXTBOX_START = 220054;
	public const byte MAX_TEXTBOX_COUNT = 8;
	/// <summary>
	/// Highest picture index GetPicStr will turn into a picture tag; larger "#nn" values are left
	/// in the text.
	/// </summary>
	public const byte MAX_PICBOX_COUNT = 21;
	public const byte PICBOX_ROW = 7;
	public const byte POSTBOX_ROW = 5;

	public const int MAX_BLOCK_PERSON_NUM = 30;

	/// <summary>
	/// Looked up from the UI manager on every access rather than cached, so it can be null when the
	/// chat UI is not loaded; several methods below check that before touching it.
	/// </summary>
	public UI103_ChatRoom ChatRoomUI {
		get {
			return UGUIManager.Inst.GetUIComponent(UIName.UI103_ChatRoom) as UI103_ChatRoom;
		}
	}

#region MIC
	public const string VIP_STR = "VIP";
	/// <summary>
	/// Sample rate in Hz for Microphone.Start; Clear puts it back to 8000, the same rate PlaySound
	/// decodes at.
	/// </summary>
	public int useFreq = 8000;
	public bool micConnected = false;
	public AudioClip goAudioClip;
	public string saveAudioIP = string.Empty;
	/// <summary>
	/// Sources that are playing a voice clip; PlaySound stops and clears all of them before
	/// starting a new one, so one clip plays at a time.
	/// </summary>
	private List<AudioSource> soundSourceList = new List<AudioSource>();
	/// <summary>
	/// Last recording after Speex encoding and zlib compression; SendAudioMSG does nothing while it
	/// is null and sends only its length, the bytes themselves go out in SendAudioData.
	/// </summary>
	public byte[] encodeInfo;
	public bool isRecording = false;
	/// <summary>
	/// Server time ten seconds after a recording started, matching the clip length.
	/// </summary>
	public DateTime EndingRecordTime;
	public DateTime EndingBlockTime;
	public bool StartRecord;
	/// <summary>
	/// Length reported by EncodeToSpeex, reused as the decode length in PlaySound.
	/// </summary>
	public int dataLength;
	public int recordedFrecuency;
	public string fileAudioName;
	/// <summary>
	/// Static buffer filled by LoadSound and reset to null at the start of PlaySound.
	/// </summary>
	public static byte[] Mp3Info;
	/// <summary>
	/// Lets InitSound do its warm-up recording once; also passed to EncodeToSpeex.
	/// </summary>
	public bool isFirstPlay = true;
	public DateTime blockTime = new DateTime();
	public EChatroom_Record_Status curRecordStatus = EChatroom_Record_Status.CanReady;
	public bool serverAgreeRecord;
	public ushort blockSendMSGLV;

	/// <summary>
	/// Channels at or above MAX_CHANNEL are ignored instead of indexing past the array.
	/// </summary>
	public void SetBlockChannel( byte chan, bool block ) {
		if( chan >= MAX_CHANNEL ) {
			return;
		}
		blockChannelAy[chan] = block;
	}

	/// <summary>
	/// Channel 4 is stored in slot 5, so this method never writes slot 4; the send methods likewise
	/// swap 4 and 5 before putting the channel byte on the wire.
	/// </summary>
	public void SetplayTalkChannel( byte chan, bool block ) {
		if( chan >= MAX_CHANNEL ) {
			return;
		}
		if( chan == 4 )
		{
			playTalkChannelAy[5] = block;
		}
		else {
			playTalkChannelAy[chan] = block;
		}
	}

	/// <summary>
	/// Records the pending action (Delete) and its target in curBlockStatus and BlockID, which
	/// RCV008_054 reads to finish the change after the server answers; the server gets a one-id
	/// list.
	/// </summary>
	public void DelBlockPerson( int blockManID ) {
		curBlockStatus = EChatroom_Block_Status.Delete;
		BlockID = (uint)blockManID;
		if( sendBlockPersonList != null ) {
			sendBlockPersonList.Clear();
		}
		sendBlockPersonList.Add( BlockID );
		SyncBlockPersonAyFromServer( curBlockStatus, sendBlockPersonList );
	}

	/// <summary>
	/// Keeps the local block list free of duplicates and of id 0: blocking inserts at the front
	/// only if absent, unblocking removes the first match. Example: list [7, 3], SetBlockPerson(9,
	/// true) gives [9, 7, 3]; SetBlockPerson(3, false) then gives [9, 7].
	/// </summary>
	public void SetBlockPerson( uint blockManID, bool block ) {
		if( blockManID == 0 ) {
			return;
		}
		// An empty list cannot already hold the id, so it is inserted without scanning.
		if( chatSettingData.blockPersonList.Count == 0 && block && blockManID > 0 ) {
			chatSettingData.blockPersonList.Insert( 0, blockManID );
			return;
		}
		if( block ) {
			for( int a = 0 ; a < chatSettingData.blockPersonList.Count ; a++ ) {
				if( chatSettingData.blockPersonList[a] == blockManID ) {
					return;
				}
			}
			chatSettingData.blockPersonList.Insert( 0, blockManID );
		}
		else {
			for( int a = 0 ; a < chatSettingData.blockPersonList.Count ; a++ ) {
				if( chatSettingData.blockPersonList[a] == blockManID ) {
					chatSettingData.blockPersonList.Remove( chatSettingData.blockPersonList[a] );
					return;
				}
			}
		}
	}

	/// <summary>
	/// Linear search; id 0 is never reported as blocked.
	/// </summary>
	public bool IsBlockPerson( uint blockManID ) {
		if( blockManID == 0 ) {
			return false;
		}
		for( int a = 0 ; a < chatSettingData.blockPersonList.Count ; a++ ) {
			if( chatSettingData.blockPersonList[a] == blockManID ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Any non-zero flag counts as permission.
	/// </summary>
	public bool SetAgreeRecord( byte flag ) {
		if( flag == 0 ) {
			//不允許
			return false;
		}
		else {
			//允許
			return true;
		}
	}

	/// <summary>
	/// chan must be below MAX_CHANNEL (7); there is no range check here.
	/// </summary>
	public bool IsBlockChannel( byte chan ) {
		if( blockChannelAy[chan] ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Pushes the current audio mode to the UI only while the sound-input button is active and
	/// enabled.
	/// </summary>
	public void SetSoundMode() {
		if( ChatRoomUI.btnSoundInput.isActiveAndEnabled ) {
			ChatRoomUI.SetSoundMode( curAudioStatus );
		}
	}

	/// <summary>
	/// Packet kind 2 on message 8/2 followed by every byte of encodeInfo; CheckRecordSound uses
	/// kind 1 on the same message. encodeInfo must already hold an encoded recording.
	/// </summary>
	public void SendAudioData() {
		TPacket.PushByte( (sbyte)( 2 ) );//封包kind
		for( int a = 0 ; a < encodeInfo.Length ; a++ ) {
			TPacket.PushByte( encodeInfo[a] );
		}
		GSocket.SendMsg( 8, 2, true, null );
	}

	/// <summary>
	/// Proceeds only when curRecordStatus is Recording, a value this class never assigns itself, so
	/// it must be set from outside before this call.
	/// </summary>
	public void StartRecordSound() {
		if( curRecordStatus != EChatroom_Record_Status.Recording ) {
			D.log( "音訊驗證失敗" );
			return;
		}
		D.log( "開始錄音" );
		RecordingSound();
		ChatRoomUI.SetRecordTxt();
	}

	/// <summary>
	/// Starts a new looped recording only when a microphone exists and none is running; with no
	/// microphone it shows a warning.
	/// </summary>
	public void RecordingSound() {

		if( Microphone.devices.Length > 0 ) {
			micConnected = true;
		}
		else {
			micConnected = false;
		}

		// Reset first so isRecording is true only if this call actually started a recording.
		isRecording = false;
		if( micConnected ) {
			if( !Microphone.IsRecording( null ) ) {
				// The previous clip is destroyed before being replaced so its sample memory is
				// freed.
				if( goAudioClip ) {
					UnityEngine.Object.Destroy( goAudioClip );
					goAudioClip = null;
				}

				// Default device (null), looping, MAX_CHAT seconds at useFreq Hz; at 8000 Hz the
				// clip holds 10 × 8000 = 80000 samples.
				goAudioClip = Microphone.Start( null, true, MAX_CHAT, useFreq );
				isRecording = true;
				StartRecord = true;
				// Ten seconds, the same as the clip length, so the record timer ends when the
				// buffer would start to loop.
				EndingRecordTime = Singleton<GData>.Inst.ServerDateTime.AddSeconds( 10 + 0 );
				// Background music is paused for the recording length if music is enabled;
				// otherwise any multimedia music is stopped.
				if( Singleton<SettingSys>.Inst.musicEnable ) {
					MonoSingleton<MusicBox>.Inst.Pause( 10 + 0 );
				}
				else {
					MonoSingleton<MultimediaSys>.Inst.StopMusic();
				}
			}
		}
		else {
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220229 ) );
		}
	}

	/// <summary>
	/// One-time warm-up: starts a recording, stops it at once and runs the full encode and compress
	/// path, leaving that result in encodeInfo. isFirstPlay turns false even when no microphone is
	/// found, so this never runs twice.
	/// </summary>
	public void InitSound() {
		if( isFirstPlay ) {
			//追加clip外預先錄音十秒以進行初始話
			if( Microphone.devices.Length > 0 ) {
				micConnected = true;
			}
			else {
				micConnected = false;
			}

			isRecording = false;
			if( micConnected ) {
				if( goAudioClip ) {
					UnityEngine.Object.Destroy( goAudioClip );
					goAudioClip = null;
				}
				goAudioClip = Microphone.Start( null, true, MAX_CHAT, useFreq );
				isRecording = true;
				StartRecord = true;
				EndingRecordTime = Singleton<GData>.Inst.ServerDateTime.AddSeconds( 10 + 0 );

				// The recording is ended right after it starts; only the encoder initialisation
				// matters here, not the audio.
				if( Microphone.IsRecording( null ) ) {
					Microphone.End( null );
					recordedFrecuency = goAudioClip.frequency;

					encodeInfo = WaveManager.EncodeToSpeex( goAudioClip, out dataLength, isFirstPlay );

					WaveManager.CompressToZlib( encodeInfo, out encodeInfo );

					UnityEngine.Object.Destroy( goAudioClip );
					goAudioClip = null;
				}

			}
			else {
				D.log( "無麥克風" );
			}
			isFirstPlay = false;
		}
	}

	/// <summary>
	/// Always moves to Sending, but encodes only when a microphone exists and is recording;
	/// otherwise encodeInfo keeps whatever it held before.
	/// </summary>
	public void StopRecordSound() {
		if( Microphone.devices.Length > 0 ) {
			micConnected = true;
		}
		else {
			micConnected = false;
		}

		isRecording = false;
		curRecordStatus = EChatroom_Record_Status.Sending;
		if( micConnected && Microphone.IsRecording( null ) ) {
			Microphone.End( null );
			// The frequency is read from the clip before the clip is destroyed below.
			recordedFrecuency = goAudioClip.frequency;
			encodeInfo = WaveManager.EncodeToSpeex( goAudioClip, out dataLength, isFirstPlay );
			// Compression writes its result back into encodeInfo through the out parameter,
			// replacing the Speex bytes.
			WaveManager.CompressToZlib( encodeInfo, out encodeInfo );

			UnityEngine.Object.Destroy( goAudioClip );
			goAudioClip = null;
		}
	}

	/// <summary>
	/// Builds the remote path from the audio name: characters 0–7 become a folder and characters
	/// 9–15 plus the player's ManID form the file name, so the name needs at least 16 characters.
	/// Example: "ABCDEFGH_1234567" with GSID 3 and ManID 42 gives folder "GSID_3/ABCDEFGH" and file
	/// "1234567_42.dat".
	/// </summary>
	public void FTPDownloadFile( string audioFileName ) {

		var dataDir = "GSID_" + Singleton<GPlayerData>.Inst.GSID.ToString() + "/" + audioFileName.Substring( 0, 8 );
		var fileName = audioFileName.Substring( 9, 7 ) + "_" + Singleton<GPlayerData>.Inst.ManID.ToString() + ".dat";

		try {
			var url = string.Format( "{0}{1}//{2}", "ftp://203.0.113.17/", dataDir, fileName );
			var reqFTP = System.Net.WebRequest.Create( url ) as System.Net.FtpWebRequest;
			if( reqFTP == null ) return;
			reqFTP.Method = "RETR";
			reqFTP.Credentials = new System.Net.NetworkCredential( "<FTP_USER>", "<FTP_PASSWORD>" );
			reqFTP.UsePassive = true;
			reqFTP.UseBinary = true;
			reqFTP.KeepAlive = false;

			// Blocks until the server answers; only WebException is caught, so other exceptions,
			// such as file errors, reach the caller.
			var res = reqFTP.GetResponse() as System.Net.FtpWebResponse;
			if( res != null ) {
				var respStream = res.GetResponseStream();
				var buffer = new byte[1024];
				// Saved under persistentDataPath with the same name LoadFile reads.
				var filePath = Application.persistentDataPath + "/" + fileName;
				var file = System.IO.File.Create( filePath );
				using( file ) {
					// Copies in 1 KB chunks until Read returns 0, which marks the end of the
					// stream.
					while( true ) {
						if( respStream == null ) continue;
						var bytesRead = respStream.Read( buffer, 0, buffer.Length );
						if( bytesRead == 0 ) break;
						file.Write( buffer, 0, bytesRead );
					}
				}
			}
			if( res != null )
				res.Close();
		}
		catch( System.Net.WebException e )
		 {
			D.log( e.ToString() );
		}
	}

	/// <summary>
	/// Coroutine that downloads over HTTP with the same name scheme as FTPDownloadFile but for the
	/// given manid. When saveAudioIP is empty it takes the last server IP and keeps it for later
	/// calls. The caller resumes only after the request finishes.
	/// </summary>
	public IEnumerator DownloadFile( string audioFileName, uint manid ) {

		var dataDir = "GSID_" + Singleton<GPlayerData>.Inst.GSID.ToString() + "/" + audioFileName.Substring( 0, 8 );
		var fileName = audioFileName.Substring( 9, 7 ) + "_" + manid.ToString() + ".dat";

		if( saveAudioIP == string.Empty) {
			saveAudioIP = Singleton<GPlayerData>.Inst.LastServerIP;
		}

		var url = string.Format( "{0}{1}//{2}", "http://" + saveAudioIP + "/", dataDir, fileName );
		var www = new WWW( url );
		yield return www;
		if( www.error == null ) {
			//save to local disk
			RMSGlobal.SaveFile( www.bytes, fileName );
		}
		else {
			D.error( "Download AudioFile Error : " + fileName );
		}
	}

	/// <summary>
	/// Reads the whole local file; any failure, including a missing file, is logged and returns
	/// null, which LoadSound uses as its cue to download.
	/// </summary>
	public byte[] LoadFile( string audioFileName, uint manid ) {
		var fileName = audioFileName.Substring( 9, 7 ) + "_" + manid.ToString() + ".dat";

		try {
			var filePath = Application.persistentDataPath + "/" + fileName;
			using( System.IO.FileStream fs = new System.IO.FileStream( filePath, System.IO.FileMode.Open ) ) {
				using( System.IO.BinaryReader reader = new System.IO.BinaryReader( fs ) ) {
					return reader.ReadBytes( (int)fs.Length );
				}
			}
		}
		catch( Exception ex ) {
			D.log( string.Format( "Load {0} No Found! {1}", fileName, ex.Message ) );
		}
		return null;
	}

	/// <summary>
	/// Tries the local copy first; on null it waits for DownloadFile to finish and reads again, so
	/// Mp3Info can still be null if the download failed.
	/// </summary>
	public IEnumerator LoadSound( string audioFileName, uint manId ) {
		Mp3Info = LoadFile( audioFileName, manId );
		if( Mp3Info == null ) {
			yield return CoroutineMgr.StartCoroutineEx( DownloadFile( audioFileName, manId ) ).coroutine;
			Mp3Info = LoadFile( audioFileName, manId );
		}
	}

	/// <summary>
	/// Stops and forgets every earlier source, decompresses and decodes info into a new clip, puts
	/// the given source at the front of the list and plays it. Decoding uses the current dataLength
	/// field, so it depends on the length left by the last encode.
	/// </summary>
	public void PlaySound( byte[] info, int count, AudioSource source ) {
		Mp3Info = null;
		if( soundSourceList != null && soundSourceList.Count > 0 ) {
			for( int a = 0 ; a < soundSourceList.Count ; a++ ) {
				soundSourceList[a].Stop();
			}
			soundSourceList.Clear();
		}
		if( goAudioClip ) {
			goAudioClip = null;
		}

		byte[] outMidInfo;
		WaveManager.DeCompressToZlib( info, out outMidInfo );
		// Decoding is fixed at 8000 Hz, the default recording rate.
		recordedFrecuency = 8000;
		goAudioClip = WaveManager.DecodeFromSpeex( outMidInfo, dataLength, recordedFrecuency );

		source.enabled = true;
		source.clip = goAudioClip;
		if( soundSourceList != null ) {
			soundSourceList.Insert( 0, source );
			soundSourceList.First().Play();
		}

		// The pause length comes from the compressed data, so the music resumes after the clip's
		// own duration.
		var length = WaveManager.GetRecSec( info );
		if( Singleton<SettingSys>.Inst.musicEnable ) {
			MonoSingleton<MusicBox>.Inst.Pause( length );
		}
		else {
			MonoSingleton<MultimediaSys>.Inst.StopMusic();
		}
	}

	/// <summary>
	/// Entry point for a voice message: with no microphone it warns; in any state other than
	/// CanReady it only refreshes the sound UI; otherwise it asks the server for permission with
	/// kind 1 on message 8/2.
	/// </summary>
	public void CheckRecordSound() {
		if( Microphone.devices.Length > 0 ) {
			micConnected = true;
		}
		else {
			micConnected = false;
		}

		if( !micConnected ) {
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220229 ) );
			return;
		}

		if( curRecordStatus != EChatroom_Record_Status.CanReady ) {
			SetSoundMode();
			return;
		}

		TPacket.PushByte( (sbyte)1 );//封包kind
		GSocket.SendMsg( 8, 2, true, null );
	}
#endregion

	/// <summary>
	/// Kind of block-list change in progress; SyncBlockPersonAyFromServer sends it as a byte and
	/// RCV008_054 reads it to finish the change.
	/// </summary>
	public enum EChatroom_Block_Status : byte {
		None = 0,
		Add,
		Delete,
	};

	/// <summary>
	/// Tabs of the attachment box; GetPostItemData fills itemAy for Equip, Piece and Item only.
	/// </summary>
	public enum EChatroom_PostBox : byte {
		PicBox = 0,
		TextBox,
		Warrior,
		Equip,
		Piece,
		Item,
	};

	public enum EChatroom_SettingPage : byte {
		BlockPlayer = 0,
		BlockChannel,
		PlayTalking,
	};

	public enum EChatroom_Audio_Status : byte {
		Type = 0,
		Record,
	};

	/// <summary>
	/// Static unread flags per channel, same size as MAX_CHANNEL; Clear replaces the array.
	/// </summary>
	public static bool[] isNewMSG = new bool[7];

	public static EChatroom_PostBox curPostBox = EChatroom_PostBox.PicBox;
	public static EChatroom_SettingPage curSettingPage = EChatroom_SettingPage.BlockPlayer;
	public static EChatroom_Block_Status curBlockStatus = EChatroom_Block_Status.None;
	public static EChatroom_Audio_Status curAudioStatus = EChatroom_Audio_Status.Type;
	public int NowSelect = -1;//當下選取的人,目前跳選項顯示用

	/// <summary>
	/// Messages of channels 1, 2, 4 and 3 merged and sorted newest first, rebuilt by
	/// SetAllChannelList for the "all" view.
	/// </summary>
	public List<sChatRoomInfo> mAllChannelList = new List<sChatRoomInfo>();
	/// <summary>
	/// One list per channel with the newest message at index 0; list 0 also gets a copy of every
	/// message.
	/// </summary>
	public List<sChatRoomInfo>[] mChatRoomInfoListAy = new List<sChatRoomInfo>[MAX_CHANNEL];
	/// <summary>
	/// One list per private partner, newest first; SetPrivateData inserts new partners at the
	/// front, so slot indexes shift over time.
	/// </summary>
	public List<sChatRoomInfo>[] mPrivateChatInfoListAy = new List<sChatRoomInfo>[MAX_PERSON];
	/// <summary>
	/// Unread flag per private slot, set through GetSelPersonIdx.
	/// </summary>
	public bool[] privateNewMSGAy = new bool[MAX_PERSON];
	public byte selPersonIndex = 255;
	/// <summary>
	/// Scratch value returned by GetSimpleChatRoomInfo.
	/// </summary>
	private sChatRoomInfo tmpInfo = new sChatRoomInfo();

	public sChatRoomInfo mChatRoomInfo = new sChatRoomInfo( true );
	/// <summary>
	/// Partner info cached by ManID so repeated lookups do not send another request; filled by
	/// SetSimpleInfo and SetPrivateData.
	/// </summary>
	public Dictionary<uint, sSimpleInfo> mHasGetOtherManSimpleInfoDic = new Dictionary<uint, sSimpleInfo>();
	public sSimpleInfo mHasGetOtherManSimpleInfo = new sSimpleInfo();

	public string MSG_Txt = string.Empty;
	public string SenderName_Txt = string.Empty;

	/// <summary>
	/// Set to 1 or 2 just before a 1/5 info request; SetSimpleInfo reads it to decide what to do
	/// with the reply and then resets it to 0.
	/// </summary>
	public byte simpleInfoKind;
	public int lastPersonCount;

	public bool isPrivateSendbySimpleInfo;
	public uint otherManID;

	//副資訊-------------------
	public uint BlockID;
	public UI108_Info InfoUI;
	//個人----------------------------------------
	public uint selPersonID;//查看個人資訊用
	public List<uint> otherManIDList = new List<uint>();

	/// <summary>
	/// Throttle state for MsgStrBasicCheck: count of consecutive identical sends, the last text a
	/// caller stored, and the server time until which repeats are held back.
	/// </summary>
	public ushort SendMsgCount;
	private string CheckRepeatStr = string.Empty;
	/// <summary>
	/// Read from GData when the field initializer runs, so GData must exist before this singleton
	/// does.
	/// </summary>
	public DateTime LockTime = Singleton<GData>.Inst.mServerDateTime;
    public ItemInfo[] itemAy;
    public sSaveMan[] warriorSaveAy;
    public sWarriorType[] warriorAy;
	public string[] TextBoxAy = new string[MAX_TEXTBOX_COUNT];

	public sSimpleInfo[] blockPersonInfoAy;
	/// <summary>
	/// Per-channel "hide incoming" flags checked by SetChatRoomData.
	/// </summary>
	public bool[] blockChannelAy = new bool[MAX_CHANNEL];
	public bool[] playTalkChannelAy = new bool[MAX_CHANNEL];
	/// <summary>
	/// Scratch list that DelBlockPerson fills with one id before syncing.
	/// </summary>
	public List<uint> sendBlockPersonList = new List<uint>();

	public byte curSendchannel;

	private static Comparison<sSimpleInfo> acs;
	private static Comparison<sChatRoomInfo> acu;
	private static Comparison<ItemInfo> acv;

	#region ChatContextSys
	/// <summary>
	/// PlayerPrefs key under which the block list is stored as JSON.
	/// </summary>
	private string LastChatSettingKey = "ChatSettingData";
	public sChatSettingData chatSettingData;

	/// <summary>
	/// Settings that survive restarts; serialized whole with Json.NET by Save and Load.
	/// </summary>
	public class sChatSettingData {
		public List<uint> blockPersonList;

		public sChatSettingData() {
			blockPersonList = new List<uint>();
		}
	}

	public void Save() {
		PlayerPrefs.SetString( LastChatSettingKey, JsonConvert.SerializeObject( chatSettingData ) );
	}

	/// <summary>
	/// An empty or missing key deserializes to null, so a fresh empty settings object is used
	/// instead.
	/// </summary>
	public void Load() {
		chatSettingData = JsonConvert.DeserializeObject<sChatSettingData>( PlayerPrefs.GetString( LastChatSettingKey, string.Empty ) );
		if( chatSettingData == null ) {
			chatSettingData = new sChatSettingData();
		}
	}

	/// <summary>
	/// Called by the singleton base; restores the saved block list before anything else reads it.
	/// </summary>
	protected override void Init() {
		Load();
	}
	#endregion

	public int lastUI;

	#region HeaderRelive
	/// <summary>
	/// Main path for every incoming message. It is dropped on single-player maps, on a blocked
	/// channel unless the player sent it, and when the sender is blocked. Otherwise it is stored
	/// and trimmed, routed to private chat for channel 5, may pop the chat UI, updates unread flags
	/// and the merged list, and refreshes the channel view.
	/// </summary>
	public void SetChatRoomData( sChatRoomInfo infoGet ) {

		if( MonoSingleton<SceneSys>.Inst.SceneKind == MapData.eMAP_KIND.SINGLE_MAP ) {
			return;
		}

		// The player's own messages still show on a channel they have hidden.
		if( IsBlockChannel( infoGet.channel ) && infoGet.SenderID != Singleton<GPlayerData>.Inst.ManID ) {
			return;
		}

		if( IsBlockPerson( infoGet.SenderID ) ) {
			return;
		}

		// Channel lists are created lazily here, which SetAllChannelList and the trim loop below
		// rely on.
		for( int a = 0 ; a < mChatRoomInfoListAy.Length ; a++ ) {
			if( mChatRoomInfoListAy[a] == null ) {
				mChatRoomInfoListAy[a] = new List<sChatRoomInfo>();
			}
		}

		// Stores the message at the front of list 0 and of its own channel list. A channel-0
		// message is therefore inserted twice into list 0, and a channel of 7 or more is stored
		// nowhere.
		for( int a = 0 ; a < mChatRoomInfoListAy.Length ; a++ ) {
			if( infoGet.channel == a ) {
				mChatRoomInfoListAy[0].Insert( 0, infoGet );
				mChatRoomInfoListAy[a].Insert( 0, infoGet );
				isNewMSG[a] = true;
			}
		}

		// Removes the entry at index MAX_CHAT, the eleventh and oldest, so a list that grew by one
		// message returns to ten.
		for( int a = 0 ; a < mChatRoomInfoListAy.Length ; a++ ) {
			if( mChatRoomInfoListAy[a].Count > MAX_CHAT ) {
				mChatRoomInfoListAy[a].RemoveAt( MAX_CHAT );
			}
		}

		// Channel 5 is private chat; when the player sent it, the recipient becomes the selected
		// person.
		if( infoGet.channel == 5 ) {
			SetPrivateData( infoGet );
			if( infoGet.SenderID == Singleton<GPlayerData>.Inst.ManID ) {
				selPersonID = infoGet.GeterID;
			}
		}

		// A non-empty message pops the small "has message" chat UI unless the chat is already
		// open; channel 6 only records curSendchannel and shows nothing.
		if( infoGet.chatMSG != string.Empty && UI103_ChatRoom.Now_UIStatus != EChatroom_UIStatus.HasOpen ) {
			curSendchannel = (byte)infoGet.channel;
			if (curSendchannel != 6) 	{
				ChatRoomUI.ShowChatUI(EChatroom_UIStatus.HasMsg);
			}
		}

		// Unread is flagged on channel 0 only for other people's messages, and the merged list is
		// rebuilt only while channel 0 is not hidden.
		if( !IsBlockChannel( 0 ) ) {
			if( infoGet.senderSimpleInfo.ManID != Singleton<GPlayerData>.Inst.ManID ) {
				isNewMSG[0] = true;
			}
			SetAllChannelList();
		}

		ChatRoomUI.RefreshChannel();
	}

	/// <summary>
	/// Concatenates channels 1, 2, 4 and 3, which must already exist (SetChatRoomData creates
	/// them), then sorts by time. List.Sort is not stable, so messages with equal times can change
	/// order.
	/// </summary>
	public void SetAllChannelList() {
		mAllChannelList.Clear();

		if( mChatRoomInfoListAy[1].Count > 0 ) {
			for( int a = 0 ; a < mChatRoomInfoListAy[1].Count ; a++ ) {
				mAllChannelList.Add( mChatRoomInfoListAy[1][a] );
			}
		}

		if( mChatRoomInfoListAy[2].Count > 0 ) {
			for( int a = 0 ; a < mChatRoomInfoListAy[2].Count ; a++ ) {
				mAllChannelList.Add( mChatRoomInfoListAy[2][a] );
			}
		}

		if( mChatRoomInfoListAy[4].Count > 0 ) {
			for( int a = 0 ; a < mChatRoomInfoListAy[4].Count ; a++ ) {
				mAllChannelList.Add( mChatRoomInfoListAy[4][a] );
			}
		}

		if( mChatRoomInfoListAy[3].Count > 0 ) {
			for( int a = 0 ; a < mChatRoomInfoListAy[3].Count ; a++ ) {
				mAllChannelList.Add( mChatRoomInfoListAy[3][a] );
			}
		}

		// Negating the comparison gives newest first: a message at OA date 45000.5 sorts before
		// one at 45000.2.
		mAllChannelList.Sort( ( x, y ) => {
			var xvalue = x.GetMSGTime.ToOADate();
			var yvalue = y.GetMSGTime.ToOADate();
			return -xvalue.CompareTo( yvalue );
		} );

	}

	/// <summary>
	/// Returns copies of the private lists for the friend view, emptying every copy whose partner's
	/// name does not contain the name typed in the message field; empty input keeps all. For an
	/// uncached partner it sends an info request, and the name test uses whatever
	/// mHasGetOtherManSimpleInfo holds at that moment.
	/// </summary>
	public List<sChatRoomInfo>[] GetFindPrivateData() {
		InitPrivateInfo();
		List<sChatRoomInfo>[] infoAy = new List<sChatRoomInfo>[MAX_PERSON];
		for( int a = 0 ; a < infoAy.Length ; a++ ) {
			infoAy[a] = new List<sChatRoomInfo>();
		}
		// Each slot becomes a new list, so the Clear below empties only the copy, never the stored
		// history.
		infoAy = mPrivateChatInfoListAy.Select( l => new List<sChatRoomInfo>( l ) ).ToArray();

		for( int a = 0 ; a < infoAy.Length ; a++ ) {
			if( infoAy[a].Count == 0 ) {
				continue;
			}
			uint otherID = GetOtherManID( infoAy[a].First() );

			if( !mHasGetOtherManSimpleInfoDic.ContainsKey( otherID ) ) {
				GetFirstPrivateInfo( otherID );
			}
			else {
				mHasGetOtherManSimpleInfoDic.TryGetValue( otherID, out mHasGetOtherManSimpleInfo );
			}
			if( !HasChatName( ChatRoomUI.inputMSGField.text, mHasGetOtherManSimpleInfo.Name) ) {
				infoAy[a].Clear();
			}
		}

		return infoAy;
	}

	/// <summary>
	/// Adds a private message either as a new partner slot at the front or to the partner's
	/// existing slot.
	/// </summary>
	public void SetPrivateData( sChatRoomInfo infoGet ) {
		ChatRoomUI.inputNameField.text = string.Empty;
		otherManID = GetOtherManID( infoGet );
		if( !otherManIDList.Contains( otherManID ) ) {
			otherManIDList.Add( otherManID );
		}

		InitPrivateInfo();
		bool hasAdd = false;
		// Decides whether otherManID needs a new slot. An empty slot 0 means no partners yet.
		// Otherwise the loop stops at the first non-empty slot whose first message has the partner
		// as sender or receiver; non-matching slots set hasAdd, empty ones leave it unchanged.
		for( int a = 0 ; a < mPrivateChatInfoListAy.Length ; a++ ) {
			if( mPrivateChatInfoListAy[0].Count <= 0 ) {
				hasAdd = true;
				break;
			}
			else if( mPrivateChatInfoListAy[a].Count > 0 ) {
				if( mPrivateChatInfoListAy[a].First().SenderID == otherManID ) {
					hasAdd = false;
					break;
				}
				else if( mPrivateChatInfoListAy[a].First().GeterID == otherManID ) {
					hasAdd = false;
					break;
				}
				else {
					hasAdd = true;//需要新增角色
				}
			}
		}

		List<sChatRoomInfo> listChange = new List<sChatRoomInfo>();
		// A list copy of the same inner list objects, so inserting at the front can shift every
		// slot by one.
		List<List<sChatRoomInfo>> listAyChange = mPrivateChatInfoListAy.ToList();

		for( int a = 0 ; a < listAyChange.Count ; a++ ) {
			listAyChange[a] = mPrivateChatInfoListAy[a];
		}

		// New partner. With 30 partners the slot at index 0 is dropped first, then the new
		// one-message slot goes to the front. The trim at 30 keeps the array length: from 30 slots
		// with some empty, inserting gives 31 and the last slot is removed.
		if( hasAdd ) {
            int count = GetPrivatePersonCount();
            if(count > MAX_PERSON - 1 ) {
                count = 0;
                listAyChange.RemoveAt( count );
            }
			listChange.Add( infoGet );
			listAyChange.Insert( 0, listChange );
			privateNewMSGAy[(int)GetSelPersonIdx( otherManID )] = true;

            if(listAyChange.Count > 30) {
                listAyChange.RemoveAt( listAyChange.Count - 1 );
            }

			// The sender's info is cached the first time it is seen, which lets later lookups skip
			// the server request.
			if( infoGet.senderSimpleInfo.ManID != Singleton<GPlayerData>.Inst.ManID && infoGet.senderSimpleInfo.ManID != 0 ) {
				if( mHasGetOtherManSimpleInfoDic.ContainsKey( infoGet.senderSimpleInfo.ManID ) ) {
					sSimpleInfo knownInfo;
					mHasGetOtherManSimpleInfoDic.TryGetValue( infoGet.senderSimpleInfo.ManID, out knownInfo );
				}
				else {
					mHasGetOtherManSimpleInfoDic.Add( infoGet.senderSimpleInfo.ManID, infoGet.senderSimpleInfo );
				}
			}
		}
		else {
			for( int a = 0 ; a < listAyChange.Count ; a++ ) {
				for( int b = 0 ; b < listAyChange[a].Count ; b++ ) {
					if( listAyChange[a][b].SenderID == otherManID ) {
						if( !string.IsNullOrEmpty( infoGet.chatMSG ) ) {
							listAyChange[a].Insert( 0, infoGet );
							privateNewMSGAy[(int)GetSelPersonIdx( otherManID )] = true;
							break;
						}
					}
					else if( listAyChange[a][b].GeterID == otherManID ) {
						if( !string.IsNullOrEmpty( infoGet.chatMSG ) ) {
							listAyChange[a].Insert( 0, infoGet );
							privateNewMSGAy[(int)GetSelPersonIdx( otherManID )] = true;
							break;
						}
					}
				}
			}
		}

        // The array is replaced as a whole, so references to the old array no longer see later
        // changes.
        mPrivateChatInfoListAy = listAyChange.ToArray();

	}

	/// <summary>
	/// Returns the other party of a private message: the sender when the player received it, the
	/// receiver when the player sent it, else 0. Example: SenderID 12, GeterID 42, player 42 gives
	/// 12.
	/// </summary>
	public uint GetOtherManID( sChatRoomInfo infoGet ) {
		if( infoGet.GeterID == Singleton<GPlayerData>.Inst.ManID && infoGet.GeterID != 0 ) {
			return infoGet.SenderID;
		}
		else if( infoGet.SenderID == Singleton<GPlayerData>.Inst.ManID && infoGet.SenderID != 0 ) {
			return infoGet.GeterID;
		}
		return 0;
	}

	/// <summary>
	/// Like GetOtherManID without the zero checks: any message not sent by the player yields its
	/// sender.
	/// </summary>
	public uint CheckID( uint SenderID, uint GeterID ) {
		if( SenderID == Singleton<GPlayerData>.Inst.ManID ) {
			return GeterID;
		}
		else {
			return SenderID;
		}
	}

	public sSimpleInfo CheckInfo( sSimpleInfo SenderInfo, sSimpleInfo GeterInfo ) {
		if( SenderInfo.ManID == Singleton<GPlayerData>.Inst.ManID ) {
			return GeterInfo;
		}
		else {
			return SenderInfo;
		}
	}

	//開山控用資訊
	public void ShowRewardRes( sPrizeReward[] prizeAy ) {
		// Each prize becomes a channel-6 text line (kind 1) through SetChatRoomData, which stores
		// it without popping the chat UI. Prizes with ItemID 50 are not posted; if any appear, the
		// jail UI opens once after the loop.
		var tmpInfo = new sChatRoomInfo( true );
		tmpInfo.channel = 6;
		tmpInfo.kind = 1;
		bool showJail = false;
		for( int a = 0 ; a < prizeAy.Length ; a++ ) {
			if( prizeAy[a].ItemID == 50 ) {
				showJail = true;
			}
			else {
				tmpInfo.chatMSG = GFunction.GetPrizeRewardString( prizeAy[a] );
				Singleton<ChatRoomSys>.Inst.SetChatRoomData( tmpInfo );
			}
		}
		if( showJail ) {
			Singleton<JailSys>.Inst.OpenJailUI();
		}
	}

    /// <summary>
    /// The enum value itself becomes the channel byte, so it must fit the channel numbering used by
    /// SetChatRoomData.
    /// </summary>
    public void ShowTextMessageToChannel(string msg, EMessageType channel)
    {
        var chatInfo = new sChatRoomInfo( true );
        chatInfo.channel = (byte)channel;
        chatInfo.chatMSG = msg;
        chatInfo.kind = 1;
        Singleton<ChatRoomSys>.Inst.SetChatRoomData( chatInfo );
    }

	/// <summary>
	/// Fills itemAy with bag items for the chosen tab, sorted by ColorLv from highest to lowest;
	/// any other tab returns and leaves itemAy as it was.
	/// </summary>
	public void GetPostItemData( EChatroom_PostBox curPost ) {
        ItemInfo[] items;
        if( curPost == EChatroom_PostBox.Item ) {
            items = GFunction.GetBagItemRangeKindAy( GUtil.ToByte( ItemSys.eItemKindRange.ConsumablesRangeStart_151 ), GUtil.ToByte( ItemSys.eItemKindRange.ConsumablesRangeEnd_254 ) );
        }
        else if( curPost == EChatroom_PostBox.Piece ) {
            items = GFunction.GetBagItemKindkAy( 116 );
        }
        else if( curPost == EChatroom_PostBox.Equip ) {
            items = GFunction.GetBagItemRangeKindAy( GUtil.ToByte( ItemSys.eItemKindRange.WeaponRangeStart_101 ), GUtil.ToByte( ItemSys.eItemKindRange.EquipRangeEnd_115 ) );
        }
        else {
            return;
        }

        var list = items.ToList();
        list.Sort( ( x, y ) => { return -x.ColorLv.CompareTo( y.ColorLv ); } );
        itemAy = list.ToArray();
	}

	/// <summary>
	/// Exact, case-sensitive match of the trimmed text against each entry; the dirty-word table is
	/// read from index 1 up to its count.
	/// </summary>
	public bool CheckHasDirtyWord( string checkTXT ) {
		string tmp = checkTXT.Trim();

		for( ushort a = 1 ; a <= Singleton<GData>.Inst.GetDirtyWordCount() ; a++ ) {
			if( tmp.Equals( Singleton<GData>.Inst.GetDirtyWord( a ).DirtyWord ) ) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// An empty filter matches every name; otherwise a case-insensitive substring test, so "ab"
	/// matches "Cabin".
	/// </summary>
	public bool HasChatName( string inputString, string dataString ) {
		if(inputString == string.Empty ) {
			return true;
		}
		else if( dataString.IndexOf( inputString, StringComparison.OrdinalIgnoreCase ) >= 0 ) {
			return true;
		}
		return false;
	}

	//一般使用
	public sChatRoomInfo GetAllChannelChatRoomInfo( int listIdx ) {
		if( listIdx < 0 || listIdx >= mAllChannelList.Count ) {
			D.error( "ChatRoomInfo ListIdx Error" );
			return new sChatRoomInfo();
		}
		return mAllChannelList[listIdx];
	}

	/// <summary>
	/// kind must be below MAX_CHANNEL; every other bad case returns a blank message.
	/// </summary>
	public sChatRoomInfo GetChatRoomInfo( byte kind, int listIdx ) {
		if( mChatRoomInfoListAy[kind] == null ) {
			return new sChatRoomInfo();
		}
		if( mChatRoomInfoListAy[kind].Count <= 0 ) {
			return new sChatRoomInfo();
		}
		if( listIdx < 0 ) {
			return new sChatRoomInfo();
		}
		if( listIdx > mChatRoomInfoListAy[kind].Count - 1 ) {
			return new sChatRoomInfo();
		}
		return mChatRoomInfoListAy[kind][listIdx];
	}

	//HP
	public sChatRoomInfo GetSimpleChatRoomInfo() {
		if( mChatRoomInfoListAy[0] == null ) {
			return new sChatRoomInfo();
		}
		if( mChatRoomInfoListAy[0].Count == 0 ) {
			return new sChatRoomInfo();
		}
		else {
			tmpInfo = new sChatRoomInfo();
			for( int a = mChatRoomInfoListAy[0].Count; a > 0; a--) {
				if ( mChatRoomInfoListAy[0][a - 1].channel == 6 ) {
					continue;
				}
				tmpInfo = mChatRoomInfoListAy[0][a - 1];

			}
			return tmpInfo;
		}
	}

	//好友列表專用
	public sChatRoomInfo GetPrivateChatInfo( byte person, int listIdx ) {

		if( mPrivateChatInfoListAy[person] == null || listIdx < 0 || listIdx >= mPrivateChatInfoListAy[person].Count ) {
			D.warn( "ChatRoomInfo ListIdx Error" );
			return new sChatRoomInfo();
		}
		return mPrivateChatInfoListAy[person][listIdx];
	}
	//單頻道用
	public int GetChatRoomInfoCount( byte kind = 0 ) {
		if( mChatRoomInfoListAy[kind] == null ) {
			return 0;
		}
		return mChatRoomInfoListAy[kind].Count;
	}

	/// <summary>
	/// Creates any missing slots, then counts the slots that hold at least one message.
	/// </summary>
	public int GetPrivatePersonCount() {
		InitPrivateInfo();
		int count = 0;
		for( int a = 0 ; a < mPrivateChatInfoListAy.Length ; a++ ) {
			if( mPrivateChatInfoListAy[a].Count > 0 ) {
				count++;
			}
		}
		return count;
	}

	//好友個人用
	public int GetPrivateInfoCount( byte personIdx ) {
		if( personIdx >= mPrivateChatInfoListAy.Length ) {
			personIdx = 0;
		}
		if( mPrivateChatInfoListAy[personIdx] == null ) {
			return 0;
		}
		return mPrivateChatInfoListAy[personIdx].Count;
	}

	/// <summary>
	/// Finds a partner's slot by checking the oldest message in each slot. A miss and slot 0 both
	/// return 0, as do id 0 and the player's own id.
	/// </summary>
	public byte GetSelPersonIdx( uint otherID ) {
		if( otherID == 0 || otherID == Singleton<GPlayerData>.Inst.ManID ) {
			return 0;
		}
		for( int a = 0 ; a < mPrivateChatInfoListAy.Length ; a++ ) {
			if( mPrivateChatInfoListAy[a].Count == 0 ) {
				continue;
			}
			else if( otherID == CheckID( mPrivateChatInfoListAy[a].Last().SenderID, mPrivateChatInfoListAy[a].Last().GeterID ) ) {
				return (byte)a;
			}
		}
		return 0;
	}

	//CellSelect
    public void GetFirstPrivateInfo(uint otherID)
    {
        if (otherID == 0 || otherID == Singleton<GPlayerData>.Inst.ManID)
        {
            return;
        }
        simpleInfoKind = 2;
        TPacket.PushByte((sbyte)(103)); //封包kind
        TPacket.PushByte((sbyte)1);		//取中資訊模式 0_角色列表單人 1_查看角色 2_同戰友
        TPacket.PushDWord(otherID);
        GSocket.SendMsg(1, 5, true, null);
    }

	//CellSelect
    public void GetFriendInfo(int idx)
    {
        if (ChatRoomUI.curChannael == 100)
        {
            mChatRoomInfo = mAllChannelList[idx];
            if (mChatRoomInfo.senderSimpleInfo.ManID == Singleton<GPlayerData>.Inst.ManID || mChatRoomInfo.senderSimpleInfo.ManID == 0)
            {
                return;
            }
            simpleInfoKind = 1;
            otherManID = mChatRoomInfo.senderSimpleInfo.ManID;
            TPacket.PushByte((sbyte)(103)); //封包kind103_03
            TPacket.PushByte((sbyte)1);     //取中資訊模式 0_角色列表單人 1_查看角色 2_同戰友
            TPacket.PushDWord(mChatRoomInfo.senderSimpleInfo.ManID);
            GSocket.SendMsg(1, 5, true, null);
            return;
        }

        if (GetPrivatePersonCount() >= MAX_PERSON)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220006));
            return;
        }

        mChatRoomInfo = GetChatRoomInfo((byte)ChatRoomUI.curChannael, idx);

        if (mChatRoomInfo.senderSimpleInfo.ManID == Singleton<GPlayerData>.Inst.ManID || mChatRoomInfo.senderSimpleInfo.ManID == 0)
        {
            return;
        }
        simpleInfoKind = 1;
        otherManID = mChatRoomInfo.senderSimpleInfo.ManID;
        TPacket.PushByte((sbyte)(103)); //封包kind103_03
        TPacket.PushByte((sbyte)1);     //取中資訊模式 0_角色列表單人 1_查看角色 2_同戰友
        TPacket.PushDWord(mChatRoomInfo.senderSimpleInfo.ManID);
        GSocket.SendMsg(1, 5, true, null);
    }

	//PostBox  Title
	public string PostBoxTitle( EChatroom_PostBox post ) {
		switch( post ) {
			case EChatroom_PostBox.PicBox:
				return GText.Get( 220045 );
			case EChatroom_PostBox.TextBox:
				return GText.Get( 220047 );
			case EChatroom_PostBox.Warrior:
				return GText.Get( 220048 );
			case EChatroom_PostBox.Equip:
				return GText.Get( 220049 );
			case EChatroom_PostBox.Piece:
				return GText.Get( 220050 );
			case EChatroom_PostBox.Item:
				return GText.Get( 220051 );
			default:
				return string.Empty;
		}
	}

	//PostBox  Title
	public string SettingPageitle( EChatroom_SettingPage page ) {
		switch( page ) {
			case EChatroom_SettingPage.BlockPlayer:
				return GText.Get( 220071 );
			case EChatroom_SettingPage.BlockChannel:
				return GText.Get( 220072 );
			case EChatroom_SettingPage.PlayTalking:
				return GText.Get( 220074 );
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Replaces picture tags "#n" or "#nn" with the format text from text 21544 filled with the
	/// two-digit index, followed by five spaces. Example: "hi #3" becomes the format with "03" plus
	/// five spaces. Each pass replaces the first tag still left in the text, and tags above 21 are
	/// skipped.
	/// </summary>
	public string GetPicStr( string original ) {
		string strreg = "\\#(\\d{1,2})";

		string replaceTxt = GText.Get( 21544 );
		Regex RegEx = new Regex( strreg );
		string strTarget = original;
		MatchCollection Mc = RegEx.Matches( original );

		if( Mc.Count == 0 ) {
			return strTarget;
		}

		string idxStr = string.Empty;
		string[] AAA = new string[Mc.Count];
		string originalStr = string.Empty;
		for( int a = 0 ; a < Mc.Count ; a++ ) {
			originalStr = strTarget;
			idxStr = Mc[a].Groups[1].Value.PadLeft( 2, '0' );
			if( StringUtil.ToInt( idxStr ) > MAX_PICBOX_COUNT ) {
				continue;
			}
			AAA[a] = string.Format( replaceTxt, idxStr );

			strTarget = RegEx.Replace( originalStr, AAA[a] + "     ", 1 );
		}

		return strTarget;
	}

	/// <summary>
	/// Uses otherManID, not the argument, and sends a kind-1 info request unless that id is 0 or
	/// the player's own.
	/// </summary>
	public void ShowPrivateChatSimpleInfo( uint privateID ) {

		if( otherManID == 0 || otherManID == Singleton<GPlayerData>.Inst.ManID ) {
			return;
		}

		simpleInfoKind = 1;

		TPacket.PushByte( (sbyte)( 103 ) ); //封包kind103_03
		TPacket.PushByte( (sbyte)1 );       //取中資訊模式 0_角色列表單人 1_查看角色 2_同戰友
		TPacket.PushDWord( otherManID );
		GSocket.SendMsg( 1, 5, true, null );
	}

	/// <summary>
	/// Creates an empty list in every null private slot; callers run it before reading Count.
	/// </summary>
	public void InitPrivateInfo() {
		for( int a = 0 ; a < mPrivateChatInfoListAy.Length ; a++ ) {
			if( mPrivateChatInfoListAy[a] == null ) {
				mPrivateChatInfoListAy[a] = new List<sChatRoomInfo>();
			}
		}
	}

	//UI147 refreshContent
	public void GetPrivateInfo( int index ) {
		if( index == 255 ) {
			index = 0;
		}

		if( mPrivateChatInfoListAy[index].Count <= 0 ) {
			return;
		}
		uint checkID = CheckID( mPrivateChatInfoListAy[index][0].SenderID, mPrivateChatInfoListAy[index][0].GeterID );
		if( checkID == 0 ) {
			return;
		}
		if( mHasGetOtherManSimpleInfoDic.ContainsKey( checkID ) ) {
			mHasGetOtherManSimpleInfoDic.TryGetValue( checkID, out mHasGetOtherManSimpleInfo );
			if( ChatRoomUI.pnlPrivate.activeInHierarchy ) {
				ChatRoomUI.PrivateChatSCRsys.CommonExpand( Singleton<ChatRoomSys>.Inst.GetPrivatePersonCount() );
				ChatRoomUI.PrivateChatSCRsys.RefreshData();
			}

			return;
		}

		simpleInfoKind = 2;
		TPacket.PushByte( (sbyte)103 ); //封包kind103_03
		TPacket.PushByte( (sbyte)1 );   //取中資訊模式 0_角色列表單人 1_查看角色 2_同戰友
		TPacket.PushDWord( checkID );
		GSocket.SendMsg( 1, 5, true, null );
	}

    /// <summary>
    /// Common gate for outgoing text: rejects empty or whitespace-only text with a warning, rejects
    /// dirty words, and throttles repeats. The first three identical sends pass, each repeat
    /// pushing LockTime ten seconds ahead. A fourth before that time is refused; after it, the next
    /// repeat passes and the count restarts at 1. A different text resets the count to 0. The
    /// comparison uses the text before trimming.
    /// </summary>
    private bool MsgStrBasicCheck(string MsgStr)
    {
        //もしなにも入力しなかったらシステムメッセージをだして入力できない
        string MsgStr2 = MsgStr.TrimEnd(new char[0]);
        if (MsgStr2 == string.Empty)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning,
                                                GText.Get(220001));
            return false;
        }

        //不當字句檢查
        if (GText.CheckChatroomDirtyWord(new string[] { MsgStr2 }))
        {
            return false;
        }

        if (CheckRepeatStr.Equals(MsgStr))
        {
            SendMsgCount++;
            if (SendMsgCount <= 2)
            {
                LockTime = Singleton<GData>.Inst.ServerDateTime.AddSeconds(BLOCK_TIME);
            }
            else
            {
                if (LockTime > Singleton<GData>.Inst.ServerDateTime)
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220002));
                    D.log("發話過於頻繁");
                    return false;
                }
                else
                {
                    LockTime = Singleton<GData>.Inst.ServerDateTime.AddSeconds(BLOCK_TIME);
                    SendMsgCount = 1;
                }
            }
        }
        else
        {
            SendMsgCount = 0;
        }

        return true;
    }

    /// <summary>
    /// Packet order: channel, name, type 8, text, then the invite reaction byte, on message 8/1.
    /// The channel goes out unmapped, unlike the other senders.
    /// </summary>
    public void SendInviteTeamChatMSG(byte chan,
        uint ManID,
        byte InviteMode,
        string MsgStr,
        string NameStr)
    {

        if (!MsgStrBasicCheck(MsgStr))
        {
            return;
        }

        // Stored only after the checks pass, so the next MsgStrBasicCheck compares against this
        // text.
        CheckRepeatStr = MsgStr;

        //1投射chat.ksky  對指定頻道進行投射((介面為共通無頻道別))
        TPacket.PushByte(chan);						//頻道
        TPacket.PushString(NameStr);                //名稱
        TPacket.PushByte((byte)8);					//01文字聊天 02語音聊天 03人物分享資訊 04圖像 05拍賣 06戰友 07公會發文 08邀請組隊
        TPacket.PushString(MsgStr);                 //文字聊天 XXXX發出組隊邀請

        //8_與會者對邀請訊息的反應,0:不需要反應	1:接受組隊邀請	2:拒絕組隊邀請	3:取消組隊邀請
        TPacket.PushByte(InviteMode);

        //送出封包
        GSocket.SendMsg(8, 1, true, null);
    }

    /// <summary>
    /// Same order as the invite packet with type 7, plus the faction id as a trailing DWord.
    /// </summary>
    public void SendFactionChatMSG(byte chan,
        uint ManID,
        int FactionID,
        string MsgStr,
        string NameStr)
    {
        if (!MsgStrBasicCheck(MsgStr))
        {
            return;
        }

        CheckRepeatStr = MsgStr;

        //1投射chat.ksky  對指定頻道進行投射((介面為共通無頻道別))
        TPacket.PushByte(chan);                         //頻道
        TPacket.PushString(NameStr);                    //名稱
        TPacket.PushByte((byte)7);                      //01文字聊天 02語音聊天 03人物分享資訊 04圖像 05拍賣 06戰友 07公會發文 08邀請組隊
        TPacket.PushString(MsgStr);                     //1文字聊天

        TPacket.PushDWord(FactionID);               // 02_公會編號

        //送出封包
        GSocket.SendMsg(8, 1, true, null);

    }

    /// <summary>
    /// Shares an item in chat. The original chan decides whether otherManID is kept (only 5 keeps
    /// it), while tmpChan is the byte sent: 100 becomes 1, 5 and 4 swap, others are unchanged. The
    /// chat UI opens before any check, so it is shown even when sending is refused.
    /// </summary>
    public void SendItemChatMSG(byte chan, uint otherID, sSaveItem info, string NameStr, bool sendFromChatUI)
    {
        if (IsBlockPerson(otherID))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220090));
            return;
        }
        byte tmpChan = chan;
        if (chan == 0)
        {
            chan = 1;
        }
        if (tmpChan == 100)
        {
            tmpChan = 1;
        }
        if (tmpChan == 5)
        {
            tmpChan = 4;
        }
        else if (tmpChan == 4)
        {
            tmpChan = 5;
        }
        
        if (chan != 5)
        {
            otherManID = 0;
        }

        if (!sendFromChatUI)
        {
            UGUIManager.Inst.ReturnToMainUI();
        }
        UGUIManager.Inst.OpenUI(UIName.UI103_ChatRoom, new int[] { 2 });

        // The item name is the message text, so empty and dirty-word checks apply to it; this
        // method does not update CheckRepeatStr.
        string msgStr = GText.Get(Singleton<GData>.Inst.GetItemType(info.ID).Name);

        if (!MsgStrBasicCheck(msgStr))
        {
            return;
        }

        // Channel 3 needs membership of a faction.
        if (tmpChan == 3 && Singleton<GPlayerData>.Inst.FactionID == 0)
        {//型態為公會卻沒有公會
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220005));
            return;
        }

        //====project box
        TPacket.PushByte(tmpChan);					//頻道
        // otherManID is non-zero only for private sends, so public lines carry the player's own
        // name and private ones carry NameStr.
        if (otherManID == 0)
        {
            TPacket.PushString(GText.GetRealString(Singleton<GPlayerData>.Inst.Name));//名稱
        }
        else
        {
            TPacket.PushString(GText.GetRealString(NameStr));                  //名稱
        }
        TPacket.PushByte((byte)4);					//01文字聊天 02語音聊天 03人物分享資訊 04物品 05拍賣 06戰友 07公會發文 08邀請組隊
        TPacket.PushString(msgStr);                 //文字聊天
        // The whole item record follows the text.
        TPacket.PushType(info);         //物品資訊

        //送出封包
        GSocket.SendMsg(8, 1, true, null);
    }

    /// <summary>
    /// Same flow as SendItemChatMSG with type 5; the text is format 28106 filled with the item name
    /// and the price, followed by the auction record.
    /// </summary>
    public void SendAuctionChatMSG(byte chan, uint otherID, sAuctionData info, string NameStr, bool sendFromChatUI)
    {
        if (IsBlockPerson(otherID))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220090));
            return;
        }
        byte tmpChan = chan;
        if (chan == 0)
        {
            chan = 1;
        }
        if (tmpChan == 100)
        {
            tmpChan = 1;
        }
        if (tmpChan == 5)
        {
            tmpChan = 4;
        }
        else if (tmpChan == 4)
        {
            tmpChan = 5;
        }

        if (chan != 5)
        {
            otherManID = 0;
        }

        if (!sendFromChatUI)
        {
            UGUIManager.Inst.ReturnToMainUI();
        }
        UGUIManager.Inst.OpenUI(UIName.UI103_ChatRoom, new int[] { 2 });

        string msgStr = string.Format(GText.Get(28106), GText.Get(Singleton<GData>.Inst.GetItemType(info.ItemData.ID).Name), info.Price);

        if (!MsgStrBasicCheck(msgStr))
        {
            return;
        }

        if (tmpChan == 3 && Singleton<GPlayerData>.Inst.FactionID == 0)
        {//型態為公會卻沒有公會
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220005));
            return;
        }

        //====project box
        TPacket.PushByte(tmpChan);					//頻道
        if (otherManID == 0)
        {
            TPacket.PushString(GText.GetRealString(Singleton<GPlayerData>.Inst.Name));//名稱
        }
        else
        {
            TPacket.PushString(GText.GetRealString(NameStr));                  //名稱
        }
        TPacket.PushByte((byte)5);					//01文字聊天 02語音聊天 03人物分享資訊 04物品 05拍賣 06戰友 07公會發文 08邀請組隊
        TPacket.PushString(msgStr);                 //文字聊天
        TPacket.PushType(info);         //物品資訊

        //送出封包
        GSocket.SendMsg(8, 1, true, null);
    }

    /// <summary>
    /// Same flow with type 6; idx indexes the list from GetAllWarriorList and must be in range, and
    /// the chosen entry's byte is sent after the text.
    /// </summary>
    public void SendWarriorChatMSG(byte chan, uint otherID, byte idx, string NameStr, bool sendFromChatUI)
    {
        if (IsBlockPerson(otherID))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220090));
            return;
        }
        byte tmpChan = chan;
        if (chan == 0)
        {
            chan = 1;
        }
        if (tmpChan == 100)
        {
            tmpChan = 1;
        }
        if (tmpChan == 5)
        {
            tmpChan = 4;
        }
        else if (tmpChan == 4)
        {
            tmpChan = 5;
        }
        if (chan != 5)
        {
            otherManID = 0;
        }
        byte[] warr = Singleton<WarriorSys>.Inst.GetAllWarriorList(WarriorSys.ShowAptKind.All,
                                                                    WarriorSys.ShowKind.All,
                                                                    WarriorSys.OutListKind.NoPlayer);
        sWarriorType tmpsWarriorData = Singleton<GData>.Inst.GetWarriorData(Singleton<GPlayerData>.Inst.GetWarrior(warr[idx]).ID);

        if (!sendFromChatUI)
        {
            UGUIManager.Inst.ReturnToMainUI();
        }
        UGUIManager.Inst.OpenUI(UIName.UI103_ChatRoom, new int[] { 2 });

        string msgStr = GText.Get(tmpsWarriorData.Name);
        if (!MsgStrBasicCheck(msgStr))
        {
            return;
        }

        if (tmpChan == 3 && Singleton<GPlayerData>.Inst.FactionID == 0)
        {//型態為公會卻沒有公會
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220005));
            return;
        }

        //====project box
        TPacket.PushByte(tmpChan);					//頻道
        if (otherManID == 0)
        {
            TPacket.PushString(GText.GetRealString(Singleton<GPlayerData>.Inst.Name));//名稱
        }
        else
        {
            TPacket.PushString(GText.GetRealString(NameStr));                  //名稱
        }
        TPacket.PushByte((byte)6);					//01文字聊天 02語音聊天 03人物分享資訊 04物品 05拍賣 06戰友 07公會發文 08邀請組隊
        TPacket.PushString(msgStr);                 //文字聊天
        TPacket.PushByte(warr[idx]);                //伙伴資訊

        //送出封包
        GSocket.SendMsg(8, 1, true, null);
    }

	/// <summary>
	/// With blockSendMSGLV at its default of 0, no player level is below it, so nothing is blocked.
	/// </summary>
	public bool IsBlockPlayerLV() {

		if( Singleton<GPlayerData>.Inst.Lv < blockSendMSGLV ) {
			return true;
		}

		return false;
	}

    /// <summary>
    /// Announces a recorded voice message. It needs encodeInfo from StopRecordSound and sends only
    /// the file string and encodeInfo's length; the bytes go through SendAudioData. Channel mapping
    /// matches SendItemChatMSG.
    /// </summary>
    public void SendAudioMSG(byte chan, uint otherID, string NameStr, string SoundFileDataStr)
    {

        if (IsBlockPerson(otherID))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220090));
            return;
        }

        if (encodeInfo == null)
        {
            return;
        }

        byte tmpChan = chan;
        if (chan == 0)
        {
            chan = 1;
        }
        if (tmpChan == 100)
        {
            tmpChan = 1;
        }
        if (tmpChan == 5)
        {
            tmpChan = 4;
        }
        else if (tmpChan == 4)
        {
            tmpChan = 5;
        }

        if (chan != 5)
        {
            otherManID = 0;
        }

        if (tmpChan == 3 && Singleton<GPlayerData>.Inst.FactionID == 0)
        {//型態為公會卻沒有公會
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220005));
            return;
        }

        string msgStr = GText.Get(220117);
        // The send is abandoned only when the check fails while the sound-input button is active;
        // then the recorder enters Block until EndingBlockTime, ten seconds ahead.
        if (!MsgStrBasicCheck(msgStr) && ChatRoomUI.btnSoundInput.isActiveAndEnabled) {
            curRecordStatus = EChatroom_Record_Status.Block;
            EndingBlockTime = Singleton<GData>.Inst.ServerDateTime.AddSeconds( BLOCK_TIME );
            SetSoundMode();
            return;
        }

        //====project box
        TPacket.PushByte(tmpChan);					//頻道
        if (otherManID == 0)
        {
            TPacket.PushString(GText.GetRealString(Singleton<GPlayerData>.Inst.Name));//名稱
        }
        else
        {
            TPacket.PushString(GText.GetRealString(NameStr));                  //名稱
        }
        TPacket.PushByte((byte)2);					//01文字聊天 02語音聊天 03人物分享資訊 04物品 05拍賣 06戰友 07公會發文 08邀請組隊 09音訊
        TPacket.PushString(msgStr);                 //文字聊天
        TPacket.PushString(SoundFileDataStr);
        TPacket.PushDWord(encodeInfo.Length);       //data資訊

        //送出封包
        GSocket.SendMsg(8, 1, true, null);
    }

    /// <summary>
    /// Sends plain text. Order matters: the level check, repeat stamp and picture limits run on the
    /// UI channel numbers before 4 and 5 are swapped for the wire, so channel 4 here means the team
    /// check.
    /// </summary>
    public void SendChatTextMSG(byte chan,
        uint otherID,
        string MsgStr,
        string NameStr)
    {

        if (IsBlockPerson(otherID))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220090));
            return;
        }

        byte tmpChan = chan;
        isPrivateSendbySimpleInfo = false;

        if (tmpChan == 100)
        {
            tmpChan = 1;
        }

        if (tmpChan == 0)
        {
            tmpChan = 1;
        }

        if (tmpChan != 5)
        {
            otherManID = 0;
        }

        string tmpMsgStr = MsgStr.TrimEnd(new char[0]);
        if (!MsgStrBasicCheck(tmpMsgStr))
        {
            return;
        }

        if (tmpChan == 4 && Singleton<TeamMemberSys>.Inst.HaveTeam == false)
        {//型態為隊伍卻沒有隊伍
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(220003));
            return;
        }

        if (tmpChan == 3 && Singleton<GPlayerData>.Inst.FactionID == 0) {//型態為公會卻沒有公會
            Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220005 ) );
            return;
        }

        // 100 has already been mapped to 1 above, so this tests channel 1, which also covers input
        // 0 and 100.
        if( tmpChan == 100 || tmpChan == 1 ) {
            if( IsBlockPlayerLV() ) {
                Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220217 ) );
                return;
            }
        }

        // Stored before the picture and length checks, so a message refused below still becomes
        // the repeat reference.
        CheckRepeatStr = MsgStr;

        //====project box
        string picMark = "#";
        // Counts every '#' character. More than 6 is refused, and exactly 6 caps the raw text at
        // 18 characters. With 1 to 5, each tag is replaced by "#00" and the result must fit in 17:
        // "hi#5#12" becomes "hi#00#00", length 8.
        int picCount = Regex.Matches( MsgStr, picMark ).Cast<Match>().Count();
        if( picCount > 6 ) {
            Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220063 ) );
            return;
        }

        if( picCount == 6 ) {
            if( MsgStr.Length > 18 ) {
                Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220062 ) );
                return;
            }
        }
        else if( picCount > 0 ) {
            string strreg = "\\#(\\d{1,2})";
            string replaceTxt = "#00";
            Regex RegEx = new Regex( strreg );
            string strTarget = MsgStr;
            MatchCollection Mc = RegEx.Matches( MsgStr );

            string idxStr = string.Empty;
            string[] AAA = new string[Mc.Count];
            string originalStr = string.Empty;
            for( int a = 0 ; a < Mc.Count ; a++ ) {
                originalStr = strTarget;
                idxStr = Mc[a].Groups[1].Value.PadLeft( 2, '0' );
                AAA[a] = string.Format( replaceTxt, idxStr );
                strTarget = RegEx.Replace( originalStr, AAA[a] );
            }

            if( strTarget.Length > 17 ) {
                Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220062 ) );
                return;
            }
        }

        // Swaps 4 and 5 only after the team check, which uses the UI numbering.
        if( tmpChan == 5 ) {
            tmpChan = 4;
        }
        else if( tmpChan == 4 ) {
            tmpChan = 5;
        }

        //====project box
        //1投射chat.ksky  對指定頻道進行投射((介面為共通無頻道別))
        TPacket.PushByte( tmpChan );					//頻道
        TPacket.PushString( NameStr );                  //名稱
        TPacket.PushByte( (byte)1 );					//01文字聊天 02語音聊天 03人物分享資訊 04圖像 05拍賣 06戰友 07公會發文 08邀請組隊
        // The right-trimmed text is sent, while the repeat check stored the untrimmed text.
        TPacket.PushString( tmpMsgStr );                    //1文字聊天

        //送出封包
        GSocket.SendMsg( 8, 1, true, null );
    }

    /// <summary>
    /// Handles a reply to a 1/5 info request. otherID 0 goes straight to the role-info view.
    /// Otherwise the info is cached by id, and simpleInfoKind picks the follow-up: 1 opens the chat
    /// and info windows, 2 switches to private channel 5 and refreshes it. Both reset the kind to
    /// 0.
    /// </summary>
    public void SetSimpleInfo(sSimpleInfo simpGet, uint otherID)
    {
        //從頭頂HP來
        if (otherID == 0)
        {
            simpleInfoKind = 0;
            ChatRoomUI.RefreshChannel();
            Singleton<InfoSys>.Inst.SetRoleInfoFromIcon(InfoSys.EInfo_Source.FromIcon, simpGet);
            otherManID = simpGet.ManID;
            return;
        }
        //從列表來的
        if (simpGet.ManID == 0)
        {
            return;
        }
        if (!mHasGetOtherManSimpleInfoDic.ContainsKey(otherID))
        {
            mHasGetOtherManSimpleInfoDic.Add(otherID, simpGet);
            if (!otherManIDList.Contains(otherID))
            {
                otherManIDList.Add(otherID);
            }
        }

        switch (simpleInfoKind)
        {
            case 1://從對話來的
                otherManID = simpGet.ManID;
                simpleInfoKind = 0;


                isPrivateSendbySimpleInfo = true;
                ChatRoomUI.ShowChatUI(EChatroom_UIStatus.NoMsg);
                Singleton<InfoSys>.Inst.SetRoleInfoFromIcon(InfoSys.EInfo_Source.FromIcon, simpGet);

                //UI108監聽ManID
                MonoSingleton<UGUIManager>.Inst.OpenUI( UIName.UI108_Info, new int[] { 1, 103 } );
                break;
            case 2://從好友來的
                simpleInfoKind = 0;
                ChatRoomUI.SetChannel(5);
                isPrivateSendbySimpleInfo = true;
                ChatRoomUI.RefreshCell();
                break;
            default:
                break;
        }
    }
	#endregion HeaderRelive

	#region MonoRelive
	/// <summary>
	/// Clears every channel hide and play flag, then the matching UI toggles when the chat UI
	/// exists.
	/// </summary>
	public void ClearBlockSetting() {
		for( int a = 0 ; a < blockChannelAy.Length ; a++ ) {
			blockChannelAy[a] = false;
		}

		for( int a = 0 ; a < playTalkChannelAy.Length ; a++ ) {
			playTalkChannelAy[a] = false;
		}

		if( ChatRoomUI == null ) {
			return;
		}

		for( int a = 0 ; a < ChatRoomUI.toggleBlockChamnnelAy.Length ; a++ ) {
			ChatRoomUI.toggleBlockChamnnelAy[a].isOn = false;
		}

		for( int a = 0 ; a < ChatRoomUI.togglePlayChamnnelAy.Length ; a++ ) {
			ChatRoomUI.togglePlayChamnnelAy[a].isOn = false;
		}
	}

	/// <summary>
	/// Returns the whole system to its start state on reset: histories, caches, throttle, block
	/// list, recorder and static page state. The block list becomes a new empty object rather than
	/// being reloaded from PlayerPrefs.
	/// </summary>
	public void Clear() {

		NowSelect = -1;
		isNewMSG = new bool[7];
		mAllChannelList = new List<sChatRoomInfo>();
		mChatRoomInfoListAy = new List<sChatRoomInfo>[MAX_CHANNEL];
		for( int a = 0 ; a < mChatRoomInfoListAy.Length ; a++ ) {
			if( mChatRoomInfoListAy[a] != null ) {
				mChatRoomInfoListAy[a].Clear();
			}
		}

		mPrivateChatInfoListAy = new List<sChatRoomInfo>[MAX_PERSON];
		for( int a = 0 ; a < mPrivateChatInfoListAy.Length ; a++ ) {
			if( mPrivateChatInfoListAy[a] != null ) {
				mPrivateChatInfoListAy[a].Clear();
			}
		}
		privateNewMSGAy = new bool[30];
		mChatRoomInfo = new sChatRoomInfo( true );
		mHasGetOtherManSimpleInfoDic = new Dictionary<uint, sSimpleInfo>();
		mHasGetOtherManSimpleInfo = new sSimpleInfo(true);
		simpleInfoKind = 0;
		lastPersonCount = 0;
		isPrivateSendbySimpleInfo = false;
		otherManID = 0;

		otherManIDList = new List<uint>();
		SendMsgCount = 0;
		LockTime = Singleton<GData>.Inst.mServerDateTime;

		warriorSaveAy = null;
		warriorAy = null;

		blockPersonInfoAy = null;
		curSendchannel = 0;
		chatSettingData = new sChatSettingData();
		ClearBlockSetting();

		curRecordStatus = EChatroom_Record_Status.CanReady;
		micConnected = false;
		useFreq = 8000;
		goAudioClip = null;
		isRecording = false;
		EndingRecordTime = new DateTime();
		EndingBlockTime = Singleton<GData>.Inst.ServerDateTime;
		StartRecord = false;
		dataLength = 0;
		recordedFrecuency = 8000;


		curPostBox = EChatroom_PostBox.PicBox;
		curSettingPage = EChatroom_SettingPage.BlockPlayer;
		curBlockStatus = EChatroom_Block_Status.None;
		curAudioStatus = EChatroom_Audio_Status.Type;
		BlockID = 0;

		if( ChatRoomUI != null ) {
			ChatRoomUI.SetChannel( 100 );
			ChatRoomUI.inputNameField.text = string.Empty;
			ChatRoomUI.inputMSGField.text = string.Empty;
		}
		UI103_ChatRoom.Now_UIStatus = EChatroom_UIStatus.NoMsg;
	}

	//server
	public void GetErrorChannelMSG( byte res ) {
		switch( res ) {
			case 1:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220008 ) );
				break;
			case 2:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220227 ) );
				break;
			case 3:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220224 ) );
				break;
			case 4:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220003 ) );
				break;
			case 5:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 200005 ) );
				break;
			case 6:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220007 ) );
				break;
			case 7:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220227 ) );
				break;
			case 8:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 28080 ) );
				break;
			case 9:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220002 ) );
				break;
			case 10:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220228 ) );
				break;
			case 11:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220217 ) );
				break;
			default:
				D.log( "8-1錯誤訊息：" + res );
				break;
		}
	}

	/// <summary>
	/// Only code 4, too many messages, is shown to the player; the rest are only logged.
	/// </summary>
	public void GetErrorWaveMSG( byte res ) {
		switch( res ) {
			case 1:
				D.log( "server錄音存檔失敗" );
				break;
			case 3:
				D.log( "server錄音內容失敗" );
				break;
			case 4:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220002 ) );
				D.log("發話過於頻繁");
				break;
			case 5:
				D.log( "錄音請求失敗" );
				break;
			case 6:
				D.log( "等級不足" );
				break;
			default:
				D.log( "server錯誤" );
				break;
		}
	}

	/// <summary>
	/// Packet: count as a byte, the change kind, then each id as a DWord, on message 8/54; a null
	/// list sends nothing.
	/// </summary>
	public void SyncBlockPersonAyFromServer( EChatroom_Block_Status kind, List<uint> infoList ) {
		if( infoList == null ) {
			return;
		}

		TPacket.PushByte( (byte)infoList.Count );
		TPacket.PushByte( (byte)kind );

		for( int a = 0 ; a < infoList.Count ; a++ ) {
			TPacket.PushDWord( infoList[a] );
		}

		GSocket.SendMsg( 8, 54, true, null );
	}

	/// <summary>
	/// Result 0 replaces the local list with the server's non-zero ids, then applies the pending
	/// add or delete again; SetBlockPerson ignores duplicates, so the result is the same either
	/// way. The info window refreshes if open. The status returns to None and the server is asked
	/// for details of the block list.
	/// </summary>
	public void RCV008_054( byte res, uint[] tmpAy ) {
		if( chatSettingData == null || chatSettingData.blockPersonList == null) {
			return;
		}

		switch( res ) {
			case 0:
				chatSettingData.blockPersonList.Clear();
				for( int a = 0 ; a < tmpAy.Length ; a++ ) {
                    if(tmpAy[a] > 0) {
                        chatSettingData.blockPersonList.Add(tmpAy[a]);
                    }
					
				}
				switch( curBlockStatus ) {
					case EChatroom_Block_Status.Add:
						SetBlockPerson( BlockID, true );
						Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220068 ) );
						break;
					case EChatroom_Block_Status.Delete:
						SetBlockPerson( BlockID, false );
						Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220069 ) );
						break;
					default:
						break;
				}
				if( InfoUI == null ) {
					InfoUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent( UIName.UI108_Info ) as UI108_Info;
				}
				if( InfoUI != null && InfoUI.isActiveAndEnabled ) {
					InfoUI.SetBlockUI( Singleton<InfoSys>.Inst.nowInfoManID );
				}

				break;
			case 1:
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 220226 ) );
				break;
			default:
				break;
		}

		curBlockStatus = EChatroom_Block_Status.None;

		GetBlockPersonInfoFromServer();
	}

	/// <summary>
	/// An empty list needs no request: the block view is hidden and the "no entries" label shown.
	/// Otherwise packet kind 100, a count byte and each id go out on message 1/5.
	/// </summary>
	public void GetBlockPersonInfoFromServer() {
		if( chatSettingData == null || chatSettingData.blockPersonList == null) {
			return;
		}

		if( chatSettingData.blockPersonList.Count == 0) {
            if(ChatRoomUI != null) {
                ChatRoomUI.BlockSCRsys.gameObject.SetActive( false );
                ChatRoomUI.lblSettingNoInfo.gameObject.SetActive( true );
            }

			return;
		}
		TPacket.PushByte( (sbyte)100 );

		TPacket.PushByte( (byte)chatSettingData.blockPersonList.Count );
		for( int a = 0 ; a < chatSettingData.blockPersonList.Count ; a++ ) {
			TPacket.PushDWord( chatSettingData.blockPersonList[a] );
		}

		GSocket.SendMsg( 1, 5, true, null );
	}

	/// <summary>
	/// Sorts a copy with online players first (true sorts before false after negation) and rewrites
	/// the id list in that order; blockPersonInfoAy itself keeps the server's order.
	/// </summary>
	public void SortBlockPerson( sSimpleInfo[] infoAy ) {
		blockPersonInfoAy = infoAy;
		var l = blockPersonInfoAy.ToList();
		l.Sort( ( x, y ) => {
			return -x.IsOnline.CompareTo( y.IsOnline );
		} );
		//player block list  因為伺服器回來的順序需要sort 
		//所以要把回來的順序Ayblock 再根據id存到列表中才能透過proto 改動
		chatSettingData.blockPersonList.Clear();
		for( int a = 0 ; a < l.Count ; a++ ) {
			chatSettingData.blockPersonList.Add( l[a].ManID );
		}
	}

	public void RefreshBlockPerson() {
		if( ChatRoomUI == null ) {
			return;
		}
		if( ChatRoomUI.isActiveAndEnabled ) {
			ChatRoomUI.RefreshBlockCell();
		}
	}

	/// <summary>
	/// Loads the eight preset texts 220054 to 220061 into TextBoxAy.
	/// </summary>
	public void SetTextBox() {

		for( uint a = 0 ; a < TextBoxAy.Length ; a++ ) {
			TextBoxAy[a] = GText.Get( TEXTBOX_START + a );
		}
	}

	/// <summary>
	/// Clears the new-voice flag on entry count of the message's own channel (1 to 6), and on every
	/// list-0 entry with the same timestamp, then rebuilds the merged list. count must be a valid
	/// index in that channel list.
	/// </summary>
	public void SetReadWaveMsg( sChatRoomInfo infoGet, int count ) {

		for( int a = 1 ; a < mChatRoomInfoListAy.Length ; a++ ) {
			if( infoGet.channel == a ) {
				if( mChatRoomInfoListAy[a][count].isNewWaveMsg ) {
                    var tmpAy = mChatRoomInfoListAy[a].ToArray();

					tmpAy[count].isNewWaveMsg = false;
                    mChatRoomInfoListAy[a] = tmpAy.ToList<sChatRoomInfo>();
				}
			}
		}

		for( int a = 0 ; a < mChatRoomInfoListAy[0].Count ; a++ ) {
			if( infoGet.GetMSGTime == mChatRoomInfoListAy[0][a].GetMSGTime ) {
                var tmpAy = mChatRoomInfoListAy[0].ToArray();

                tmpAy[a].isNewWaveMsg = false;
                mChatRoomInfoListAy[0] = tmpAy.ToList<sChatRoomInfo>();
			}
		}
		SetAllChannelList();
	}
	#endregion MonoRelive
}
