/*
 * Keeps the stage-edit mode's state in PlayerPrefs and converts edited stages to and from a
 * compact text form. Every setter writes its key and then calls PlayerPrefs.Save right away, so
 * each change is saved as it is made. A stored stage string has three sections split by '|': the
 * placed objects, the background color number and the stage version. Inside the first section,
 * objects are split by ',' and each object's fields by '.'. Play and video-ad counters live only
 * in static fields, while heart counts are clamped and saved.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageEditDataManager : MonoBehaviour {
	/// <summary>
	/// Stored as its int value, so changing the numbering changes what saved values mean. TEST is 1
	/// and the entries after it count up from 2 to 9. NONE is what the getters return when nothing
	/// has been saved yet.
	/// </summary>
	public enum EDHIT_MODE{
		NONE		 	= 0,
        TEST            = 1,
		RANDOM,
		RECOMMENDED,
		EASY,
		HARD,
		NEW,
		MYLIST,
		SEARCH,
		CHALLENGE,		// 全ユーザステージ
	}
	/// <summary>
	/// Parsed form of a stage string; objData is null when the object section is empty.
	/// </summary>
	public struct EditStageData {
		public EditStageObjData[] objData;
		public int backColor;
        public int stageVersion;
	}
	/// <summary>
	/// Field order here differs from the string, where each object is written as
	/// h.v.objNo.scaling.rot.
	/// </summary>
	public struct EditStageObjData {
		public int h;
		public int v;
		public int objNo;
		public int rot;
		public int scaling;
	}
	public static int EDIT_STAGE_PAGE_NUM = 22;
	public static int EDIT_STAGE_LOCK_NO = 20;
	static string EDIT_MODE_TYPE = "EDIT_MODE_TYPE";
	static string EDIT_PAGE_NO = "EDIT_PAGE_NO";
	public static int EDIT_LOCK_START_NUM = 5;
	static string EDIT_PAGE_UNLOCK = "EDIT_PAGE_UNLOCK";
	static string EDIT_STAGE_NO = "EDIT_STAGE_NO";
	static string EDIT_STAGE_PLAY_NUM = "EDIT_STAGE_PLAY_NUM";
	static string STARTING_EDIT_MODE = "STARTING_EDIT_MODE";
	static string STARTING_STAGE_EDIT = "STARTING_STAGE_EDIT";
	static string STARTING_CHALLENGE_MODE = "STARTING_CHALLENGE_MODE";
	public static int STAGE_UNLOCK_NEED_POINT = 1000;
	static string UNLOCK_EDIT_STAGE = "UNLOCK_EDIT_STAGE";
	/// <summary>
	/// Kept in memory only, not in PlayerPrefs, so it starts at 0 each time the static class is
	/// loaded.
	/// </summary>
	static int PlayCount = 0;
	static public void SetEditModeType(EDHIT_MODE _type){
		PlayerPrefs.SetInt(EDIT_MODE_TYPE,(int)_type);
		PlayerPrefs.Save();
	}
	static public EDHIT_MODE GetEditModeType(){
		return (EDHIT_MODE)PlayerPrefs.GetInt(EDIT_MODE_TYPE,(int)EDHIT_MODE.NONE);
	}
	static public bool CheckEditModeType(EDHIT_MODE _type){
		return PlayerPrefs.GetInt(EDIT_MODE_TYPE,(int)EDHIT_MODE.NONE) == (int)_type;
	}
	static public void SetEditPageNo(int _no){
		PlayerPrefs.SetInt(EDIT_PAGE_NO,_no);
		PlayerPrefs.Save();
	}
	static public int GetEditPageNo(){
		return PlayerPrefs.GetInt(EDIT_PAGE_NO,0);
	}
	static public void SetEditPageUnlock(int _no){
		PlayerPrefs.SetInt(EDIT_PAGE_UNLOCK,_no);
		PlayerPrefs.Save();
	}
	static public int GetEditPageUnlock(){
		return PlayerPrefs.GetInt(EDIT_PAGE_UNLOCK,0);
	}
	static public void SetEditStageNo(int _no){
		PlayerPrefs.SetInt(EDIT_STAGE_NO,_no);
		PlayerPrefs.Save();
	}
	static public int GetEditStageNo(){
		return PlayerPrefs.GetInt(EDIT_STAGE_NO,0);
	}
	static public void AddEditStagePlayNum(){
		// Reads the saved count and writes it back one higher; with no saved value it goes from 0
		// to 1.
		PlayerPrefs.SetInt(EDIT_STAGE_PLAY_NUM,GetEditStagePlayNum() + 1);
		PlayerPrefs.Save();
	}
	static public int GetEditStagePlayNum(){
		return PlayerPrefs.GetInt(EDIT_STAGE_PLAY_NUM,0);
	}
	static public void ResetEditStagePlayNum(){
		PlayerPrefs.SetInt(EDIT_STAGE_PLAY_NUM,0);
		PlayerPrefs.Save();
	}
	static public void OpenEditMode(bool _flg){
		// Flags are stored as 0 or 1. The matching Is method is true only for a stored 1, so a key
		// that was never written reads as false.
		PlayerPrefs.SetInt(STARTING_EDIT_MODE,_flg == false ? 0 : 1);
		PlayerPrefs.Save();
	}
	static public bool IsOpenEditMode(){
		return PlayerPrefs.GetInt(STARTING_EDIT_MODE,0) == 1;
	}
	static public void OpenStageEdit(bool _flg){
		PlayerPrefs.SetInt(STARTING_STAGE_EDIT,_flg == false ? 0 : 1);
		PlayerPrefs.Save();
	}
	static public bool IsOpenStageEdit(){
		return PlayerPrefs.GetInt(STARTING_STAGE_EDIT,0) == 1;
	}
	static public void OpenChallengeMode(bool _flg){
		PlayerPrefs.SetInt(STARTING_CHALLENGE_MODE,_flg == false ? 0 : 1);
		PlayerPrefs.Save();
	}
	static public bool IsOpenChallengeMode(){
		return PlayerPrefs.GetInt(STARTING_CHALLENGE_MODE,0) == 1;
	}
	static public void UnlockEditStage(int _no,bool _flg){
		// Each stage number gets its own key; for example, number 3 uses the key
		// "UNLOCK_EDIT_STAGE3".
		PlayerPrefs.SetInt(string.Concat(UNLOCK_EDIT_STAGE,_no),_flg == false ? 0 : 1);
		PlayerPrefs.Save();
	}
	static public bool IsUnlockEditStage(int _no){
		return PlayerPrefs.GetInt(string.Concat(UNLOCK_EDIT_STAGE,_no),0) == 1;
	}
	static public void AddPlayCount(int _count = 1){
		PlayCount += _count;
	}
	static public int GetPlayCount(){
		return PlayCount;
	}

    /// <summary>
    /// Holds two objects, background color 0 and version 0; the first object parses to h=4, v=0,
    /// objNo=10, scaling=0, rot=0.
    /// </summary>
    public static string DEF_EDIT_STAGE = "4.0.10.0.0,4.9.11.0.0|0|0";
	/// <summary>
	/// These arrays are indexed by color number and each has twelve entries; Color32 values convert
	/// to Color implicitly.
	/// </summary>
	public static Color[] BACK_COLOR = {
		new Color(0,0,0,255),
		new Color32(244,170,0,255),
		new Color32(27,94,32,255),
		new Color32(41,65,128,255),
		new Color32(106,27,154,255),
		new Color32(192,96,96,255),
		new Color32(85,180,43,255),
		new Color32(40,156,227,255),
		new Color32(228,89,136,255),
		new Color32(139,158,168,255),
		new Color32(166,147,124,255),
		new Color32(38,50,56,255),
	};
	public static Color[] BLOCK_COLOR = {
		new Color(0.612f,0.612f,0.612f,1f),
		new Color32(0,101,158,255),
		new Color32(216,172,19,255),
		new Color(0.0784f,0.6274f,0.5882f,1f),
		new Color32(0,153,3,255),
		new Color32(229,153,40,255),
		new Color32(171,219,3,255),
		new Color32(44,71,227,255),
		new Color32(240,185,204,255),
		new Color32(69,90,100,255),
		new Color32(121,85,72,255),
		new Color32(94,53,177,255),
	};
	public static Color[] FRAME_COLOR = {
		new Color32(255,0,0,255),
		new Color32(255,0,0,255),
		new Color32(255,0,0,255),
		new Color32(255,0,0,255),
		new Color32(0,213,255,255),
		new Color32(0,213,255,255),
		new Color32(255,0,0,255),
		new Color32(255,0,0,255),
		new Color32(0,213,255,255),
		new Color32(255,0,0,255),
		new Color32(0,213,255,255),
		new Color32(0,213,255,255),
	};
	public static Color[] EFFECT_COLOR = {
		new Color32(16,191,255,100),
		new Color32(251,0,255,255),
		new Color32(255,0,237,100),
		new Color32(255,30,10,100),
		new Color32(224,255,0,100),
		new Color32(0,244,255,100),
		new Color32(255,0,0,100),
		new Color32(255,0,67,100),
		new Color32(0,223,255,100),
		new Color32(248,11,115,100),
		new Color32(248,184,59,100),
		new Color32(247,249,0,100),
	};
	static string EDIT_STAGE_DATA = "EDIT_STAGE_DATA";
	static string EDIT_STAGE_NAME = "EDIT_STAGE_NAME";
	static string EDIT_CLEAR_PERCENT = "EDIT_CLEAR_PERCENT";
	static string EDIT_STAGE_ID = "EDIT_STAGE_ID";
	static string EDIT_WORLD_RECORD = "EDIT_WORLD_RECORD";
	static string STAGE_EDITED_FLG = "STAGE_EDITED_FLG";
	static string SAME_UPLOAD_STAGE = "SAME_UPLOAD_STAGE";

	/// <summary>
	/// Separators for the stage string, from the innermost level (fields of an object) to the
	/// outermost (sections).
	/// </summary>
	static char OBJ_DATA_PUNCTUATION = '.';
	static char OBJ_ITEM_PUNCTUATION = ',';
	static char ITEM_PUNCTUATION = '|';

	static public void SetEditStageData(string _data){
		PlayerPrefs.SetString(EDIT_STAGE_DATA,_data);
		PlayerPrefs.Save();
	}
	static public string GetEditStageData(){
		return PlayerPrefs.GetString(EDIT_STAGE_DATA,string.Empty);
	}
	static public void SetEditStageDataBackUp(int _no,string _data){
		// Backup number 2 is stored under "EDIT_STAGE_DATABACKUP2".
		PlayerPrefs.SetString(string.Concat(EDIT_STAGE_DATA,"BACKUP",_no),_data);
		PlayerPrefs.Save();
	}
	static public string GetEditStageDataBackUp(int _no){
		return PlayerPrefs.GetString(string.Concat(EDIT_STAGE_DATA,"BACKUP",_no),string.Empty);
	}
	static public void SetEditStageName(string _name){
		PlayerPrefs.SetString(EDIT_STAGE_NAME,_name);
		PlayerPrefs.Save();
	}
	static public string GetEditStageName(){
		return PlayerPrefs.GetString(EDIT_STAGE_NAME,"NO NAME");
	}
	static public void SetEditStageNameBackUp(int _no,string _name){
		// Unlike the data backup, the name backup key has no "BACKUP" part; number 2 uses
		// "EDIT_STAGE_NAME2".
		PlayerPrefs.SetString(string.Concat(EDIT_STAGE_NAME,_no),_name);
		PlayerPrefs.Save();
	}
	static public string GetEditStageNameBackUp(int _no){
		return PlayerPrefs.GetString(string.Concat(EDIT_STAGE_NAME,_no),"NO NAME");
	}
	static public void SetEditClearPercent(string _percent){
		PlayerPrefs.SetString(EDIT_CLEAR_PERCENT,_percent);
		PlayerPrefs.Save();
	}
	static public string GetEditClearPercent(){
		return PlayerPrefs.GetString(EDIT_CLEAR_PERCENT,"0");
	}
	static public void SetEditStageId(string _stageId){
		PlayerPrefs.SetString(EDIT_STAGE_ID,_stageId);
		PlayerPrefs.Save();
	}
	static public string GetEditStageId(){
		return PlayerPrefs.GetString(EDIT_STAGE_ID,string.Empty);
	}
	static public void SetEditWorldRecord(string _worldRecord){
		PlayerPrefs.SetString(EDIT_WORLD_RECORD,_worldRecord);
		PlayerPrefs.Save();
	}
	static public string GetEditWorldRecord(){
		return PlayerPrefs.GetString(EDIT_WORLD_RECORD,string.Empty);
	}
	/// <summary>
	/// Writes all five keys and saves once at the end. The argument order puts stageId before
	/// clearPer.
	/// </summary>
	static public void SetEditStageData(string _data,string _name,string _stageId,string _clearPer,string _worldRecord){
		PlayerPrefs.SetString(EDIT_STAGE_DATA,_data);
		PlayerPrefs.SetString(EDIT_STAGE_NAME,_name);
		PlayerPrefs.SetString(EDIT_CLEAR_PERCENT,_clearPer);
		PlayerPrefs.SetString(EDIT_STAGE_ID,_stageId);
		PlayerPrefs.SetString(EDIT_WORLD_RECORD,_worldRecord);
		PlayerPrefs.Save();
	}

	static public void SetStageEditedFlg(int _no,bool _flg){
		PlayerPrefs.SetInt(string.Concat(STAGE_EDITED_FLG,_no),_flg == false ? 0 : 1);
		PlayerPrefs.Save();
	}
	static public bool IsStageEdited(int _no){
		return PlayerPrefs.GetInt(string.Concat(STAGE_EDITED_FLG,_no),0) == 1;
	}
	static public void SetSameUploadStage(int _no,bool _flg){
		PlayerPrefs.SetInt(string.Concat(SAME_UPLOAD_STAGE,_no),_flg == false ? 0 : 1);
		PlayerPrefs.Save();
	}
	static public bool IsSameUploadStage(int _no){
		return PlayerPrefs.GetInt(string.Concat(SAME_UPLOAD_STAGE,_no),0) == 1;
	}

	/// <summary>
	/// The parser's result and working arrays are shared statics, reused on every call.
	/// </summary>
	static EditStageData mEditStageData;
	static string[] mEditStageDataTemp;
	static string[] mEditStageObjListTemp;
	static string[] mEditStageObjDataTemp;
	/// <summary>
	/// Reverses the string building below. An empty object section gives a null objData. A missing
	/// second or third section falls back to 0. int.Parse throws on non-numeric text, and an object
	/// with fewer than five fields throws when its missing index is read. The objData array is
	/// newly allocated on each call, so a struct returned earlier keeps its own objects.
	/// </summary>
	static public EditStageData ConvertEditStageData(string _data){
		mEditStageDataTemp = _data.Split(ITEM_PUNCTUATION);
		if(mEditStageDataTemp[0] != string.Empty){
			mEditStageObjListTemp = mEditStageDataTemp[0].Split(OBJ_ITEM_PUNCTUATION);
			mEditStageData.objData = new EditStageObjData[mEditStageObjListTemp.Length];
			for(int i = 0;i < mEditStageData.objData.Length;i ++){
				mEditStageObjDataTemp = mEditStageObjListTemp[i].Split(OBJ_DATA_PUNCTUATION);
				mEditStageData.objData[i].h = int.Parse(mEditStageObjDataTemp[0]);
				mEditStageData.objData[i].v = int.Parse(mEditStageObjDataTemp[1]);
				mEditStageData.objData[i].objNo = int.Parse(mEditStageObjDataTemp[2]);
				mEditStageData.objData[i].scaling = int.Parse(mEditStageObjDataTemp[3]);
				mEditStageData.objData[i].rot = int.Parse(mEditStageObjDataTemp[4]);
			}
		}else{
			mEditStageData.objData = null;
		}
		// For DEF_EDIT_STAGE the sections are the two objects, "0" and "0", so backColor and
		// stageVersion are both 0. A string with no '|' gets 0 for both.
		if(mEditStageDataTemp.Length <= 1){
			mEditStageData.backColor = 0;
		}else{
			mEditStageData.backColor = int.Parse(mEditStageDataTemp[1]);
		}
		if(mEditStageDataTemp.Length <= 2){
			mEditStageData.stageVersion = 0;
		}else{
			mEditStageData.stageVersion = int.Parse(mEditStageDataTemp[2]);
		}
		return mEditStageData;
	}

	static string mEditStageDataStr;
	/// <summary>
	/// Builds the string that ConvertEditStageData(string) parses and always stamps version 1. For
	/// one object at h=4, v=0 with type 10, scaling 0, rot 0 and color 3, the result is
	/// "4.0.10.0.0|3|1". An empty list gives "|3|1", which parses back to a null objData.
	/// </summary>
	static public string ConvertEditStageData(string _name,List<StageEdit_Obj> _data,int _color){
	    //変換データ初期化
		mEditStageDataStr = string.Empty;

        //配置オブジェクトのデータを変換
        for (int i = 0;i < _data.Count;i ++){
			//横番
			mEditStageDataStr += _data[i].GetGridPos().horizontalNo;
			// The fields must stay in this order because the parser reads them by position: h, v,
			// type, scaling, then rotation.
			mEditStageDataStr += OBJ_DATA_PUNCTUATION;
			//縦番
			mEditStageDataStr += _data[i].GetGridPos().vertiaclNo;
			mEditStageDataStr += OBJ_DATA_PUNCTUATION;
			//タイプ
			mEditStageDataStr += _data[i].GetObjType();
			mEditStageDataStr += OBJ_DATA_PUNCTUATION;
			//拡大数
			mEditStageDataStr += _data[i].GetScalingNo();
			mEditStageDataStr += OBJ_DATA_PUNCTUATION;
			//回転角
			mEditStageDataStr += _data[i].GetRotNo();
			
			//要素間の区切り文字を入れる
			if(i < _data.Count - 1){
				// Put only between objects. A trailing comma would produce an empty entry that
				// int.Parse cannot read.
				mEditStageDataStr += OBJ_ITEM_PUNCTUATION;
			}
		}

		//アイテム間の区切り文字を入れる
		mEditStageDataStr += ITEM_PUNCTUATION;

		//背景色
		mEditStageDataStr += _color;
		
		//アイテム間の区切り文字を入れる
		mEditStageDataStr += ITEM_PUNCTUATION;

        //ステージバージョン
        mEditStageDataStr += 1;


        return mEditStageDataStr;
	}

	// ユーザ名
	static string USER_DATA_NAME = "USE_DATA_NAME";
	static public void SetUserName(string _name){
		PlayerPrefs.SetString(USER_DATA_NAME,_name);
		PlayerPrefs.Save();
	}
	static public string GetUserName(){
		return PlayerPrefs.GetString(USER_DATA_NAME,string.Empty);
	}

	// 国旗
	static string USER_DATA_NATIONAL_FLAG = "USER_DATA_NATIONAL_FLAG";
	/// <summary>
	/// Flag numbers are expected below this count.
	/// </summary>
	static public int NATIONAL_FLAG_NUM = 257;
	static public void SetNationalFlag(int _nationalFlgNo){
		PlayerPrefs.SetInt(USER_DATA_NATIONAL_FLAG,_nationalFlgNo);
		PlayerPrefs.Save();
	}
	static public int GetNationalFlag(){
		// -1 means no flag has been chosen yet.
		return PlayerPrefs.GetInt(USER_DATA_NATIONAL_FLAG,-1);
	}

	// ハート数
	static public int CHALLENGE_HEART_MAX = 5;
	static string CHALLENGE_HEART_NUM = "CHALLENGE_HEART_NUM";
	/// <summary>
	/// Clamps to the range 0..CHALLENGE_HEART_MAX before saving; for example, -2 is stored as 0 and
	/// 7 as 5.
	/// </summary>
	static public void SetHeartNum(int _num){
		// 個数を修正する
		if(_num < 0){
			_num = 0;
		}else if(_num > CHALLENGE_HEART_MAX){
			_num = CHALLENGE_HEART_MAX;
		}

		PlayerPrefs.SetInt(CHALLENGE_HEART_NUM,_num);
		PlayerPrefs.Save();
	}
	static public int GetHeartNum(){
		// A player with no saved value starts with the full five hearts.
		return PlayerPrefs.GetInt(CHALLENGE_HEART_NUM,CHALLENGE_HEART_MAX);
	}
	/// <summary>
	/// Unlike the rest of the class, these two are instance methods, so they need a component
	/// instance.
	/// </summary>
	public bool IsThereHeart(){
		return GetHeartNum() > 0;
	}
	public bool IsHeartMax(){
		return GetHeartNum() == CHALLENGE_HEART_MAX;
	}

	/// <summary>
	/// Tuning constants for retries and rankings; MY_RANK_MAX caps the rank value.
	/// </summary>
	static public int RETRY_NEED_POINT = 100;
	static public int MY_RANK_MAX = 9999;
	static public int RANKING_BOADER = 100;
	static public int RANKING_REWARD_POINT = 1000;

	/// <summary>
	/// Counter kept in memory only: Add raises it by one, Reset sets it to 0, and Full sets it
	/// straight to the interval of 5.
	/// </summary>
	static public int mHsVideoAdConfiCnt = 0;
	static public int HS_VIDEO_AD_CONFI_INTERVAL = 5;	// 表示インターバル

	/// <summary>
	/// Returns true whatever the counter holds.
	/// </summary>
	static public bool IsHsVideoAdConfi(){
		return true;
	}
	static public void AddHsVideoAdConfiCnt(){
		mHsVideoAdConfiCnt++;
	}
	static public void ResetHsVideoAdConfiCnt(){
		mHsVideoAdConfiCnt = 0;
	}
	static public void FullHsVideoAdConfiCnt(){
		mHsVideoAdConfiCnt = HS_VIDEO_AD_CONFI_INTERVAL;
	}
}
