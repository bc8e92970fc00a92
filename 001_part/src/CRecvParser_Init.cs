using UnityEngine;

using NetWork.Tcp;
using System;
using PacketDef;
using PacketDataDef;

public partial class CRecvParser
{
    /// <summary>
    /// Fills the command-to-handler map. Each command may be added only once, because
    /// Dictionary.Add throws on duplicates, so AddFunc must run exactly once per instance.
    /// </summary>
    public void AddFunc()
    {
        #region Server Message
		// Commands handled directly by this class, mostly connection, login, and account flow.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_HEARTBEAT, new FuncPointer(SynHeartbeat)); // 하트비트 체크
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CONNECT, new FuncPointer(SynConnect)); // 네트워크 연결 신호
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_SYNCTIME, new FuncPointer(ReqSyncTime)); // 시간 동기화 요쳥
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SYNCTIME, new FuncPointer(AnsSyncTime)); // 시간 동기화 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SERVERINFO, new FuncPointer(AnsServerInfo)); // 인트리 서버 링크 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SERVERINFOLIST, new FuncPointer(AnsServerInfoList)); // 서버 정보 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ENTERSERVER, new FuncPointer(AnsEnterServer)); // 서버 입장 응답(정원 초과)
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ENTERSERVER, new FuncPointer(SynEnterServer)); // 서버 입장 응답(정원 초과)
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SERVERSTATE, new FuncPointer(SynServerState)); // 서버 상태 변화 응답

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_LOGIN, new FuncPointer(AnsLogin)); // 서버 로그인 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_LOGOUT, new FuncPointer(AnsLogout)); // 서버 로그 아웃 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_LOGOUT, new FuncPointer(SynLogout)); // 로그인 완료 후 강제 로그아웃
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHANGEUSERSITE, new FuncPointer(AnsChangeUserSite)); // 유저 사이트 변경
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEUSER, new FuncPointer(AnsDeleteUser)); // 유저 삭제
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATEUSERPUSH, new FuncPointer(AnsUpdateUserPush)); // 유저 푸시 메시지 설정
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATESOCIALLINK, new FuncPointer(AnsUpdateSocialLink)); // SNS 연결
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SOCIALFRIENDLIST, new FuncPointer(AnsSocialFriendList)); // SNS 소셜 친구 리스트
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INSERTSOCIALFRIEND, new FuncPointer(AnsInsertSocialFriend)); // SNS 소셜 친구 추가.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_RECVSOCIALFRIENDREWARD, new FuncPointer(AnsRecvSocialFriendReward)); // SNS 소셜 친구 보상.

		// Connection open and close results arrive through this same queue as pseudo-commands and
		// are dispatched like server packets.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ECA_ONCONNECT, new FuncPointer(OnConnect)); // 연결 결과
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ECA_ONCLOSE, new FuncPointer(OnClose)); // 연결 종료
        #endregion

		// Func Initialize
		m_RecvParser_Character.Initialize(this);
		m_RecvParser_Monster.Initialize(this);
		m_RecvParser_Npc.Initialize(this);
		m_RecvParser_Item.Initialize(this);
		m_RecvParser_Skill.Initialize(this);
		m_RecvParser_Cheat.Initialize(this);
		m_RecvParser_Quest.Initialize(this);
		m_RecvParser_Achieve.Initialize(this);
		m_RecvParser_Mail.Initialize(this);
		m_RecvParser_Chat.Initialize(this);
		m_RecvParser_InDun.Initialize(this);
 		m_RecvParser_Guild.Initialize(this);
 		m_RecvParser_Attend.Initialize(this);
 		m_RecvParser_Party.Initialize(this);
 		m_RecvParser_Cash.Initialize(this);
		
		#region CharacterPacket

		// None User Action
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CREATECHARACTER, new FuncPointer(m_RecvParser_Character.AnsCreateCharacter)); // 캐릭터 생성 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETECHARACTER, new FuncPointer(m_RecvParser_Character.AnsDeleteCharacter)); // 캐릭터 삭제 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERLIST, new FuncPointer(m_RecvParser_Character.AnsCharacterList)); // 캐릭터 리스트 응답

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERINFO, new FuncPointer(m_RecvParser_Character.AnsCharacterInfo)); // 캐릭터 정보 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ENTERMAP, new FuncPointer(m_RecvParser_Character.AnsEnterMap)); // 캐릭터가 맵에 입장한다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EXITMAP, new FuncPointer(m_RecvParser_Character.AnsExitMap)); // 캐릭터가 맵에서 퇴장한다.
		// Other characters entering or leaving view, and the monsters the character can see.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ENTER_CHARACTER, new FuncPointer(m_RecvParser_Character.SynCharacterIn)); // 다른 캐릭터가 들어왔다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EXIT_CHARACTER, new FuncPointer(m_RecvParser_Character.SynCharacterOut)); // 다른 캐릭터가 나갔다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_MONSTER, new FuncPointer(m_RecvParser_Character.SynCharacterMonster)); // 캐릭터가 보는 몬스터 정보


		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MOVE_CHARACTER, new FuncPointer(m_RecvParser_Character.AnsMoveCharacter)); // 캐릭터 이동 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVE_CHARACTER, new FuncPointer(m_RecvParser_Character.SynMoveCharacter)); // 다른 캐릭터의 이동 들을 알립니다.

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MOVE_MAP, new FuncPointer(m_RecvParser_Character.AnsMoveMap)); // 맵이동 요청 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVE_MAP, new FuncPointer(m_RecvParser_Character.SynMoveMap)); // 맵이동 응답
        
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTER_STAT, new FuncPointer(m_RecvParser_Character.SynCharacterStat)); // 캐릭터 스탯 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTER_GEARSCORE, new FuncPointer(m_RecvParser_Character.SynCharacterGearscore)); // 캐릭터 장비 기어스코어 응답

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATE_CHARACTER_OPTION, new FuncPointer(m_RecvParser_Character.AnsUpdateCharacterOption)); // 캐릭터 옵션 업데이트 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_OPTION, new FuncPointer(m_RecvParser_Character.SynUpdateCharacterOption)); // 캐릭터 옵션 업데이트 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATE_CHARACTER_STATUS, new FuncPointer(m_RecvParser_Character.AnsUpdateCharacterStatus)); // 캐릭터 상태 업데이트 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_STATUS, new FuncPointer(m_RecvParser_Character.SynUpdateCharacterStatus)); // 캐릭터 상태 업데이트 응답


        // Per-stat update pushes, each with its own command.
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_HP, new FuncPointer(m_RecvParser_Character.SynCharacterHp)); // 캐릭터 HP 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_MP, new FuncPointer(m_RecvParser_Character.SynCharacterMp)); // 캐릭터 MP 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_TP, new FuncPointer(m_RecvParser_Character.SynCharacterTp)); // 캐릭터 TP 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_PUSHPULL, new FuncPointer(m_RecvParser_Character.SynCharacterPushPull)); // 캐릭터 강제 이동 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_MOVESPEED, new FuncPointer(m_RecvParser_Character.SynCharacterMoveSpeed)); // 캐릭터 이동 속도 갱신이 발생했다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_ATTACKSPEED, new FuncPointer(m_RecvParser_Character.SynCharacterAttackSpeed)); // 캐릭터 공격 속도 갱신이 발생했다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_SIZE, new FuncPointer(m_RecvParser_Character.SynCharacterSize)); // 캐릭터 사이즈 갱신이 발생했다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_RESTRICT, new FuncPointer(m_RecvParser_Character.SynCharacterRestrict)); // 캐릭터 록온 갱신이 발생했다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_DAMAGE, new FuncPointer(m_RecvParser_Character.SynCharacterDamage)); //캐릭터 데미지 갱신이 발생했다.


		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_EXP, new FuncPointer(m_RecvParser_Character.SynCharacterExp)); // 캐릭터 경험치, 휴식경험치 갱신이 발생했다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTER_LEVELUP, new FuncPointer(m_RecvParser_Character.SynCharacterLevelUp)); // 캐릭터 레벨업 갱신이 발생했다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GET_CHARACTER_RESTEXP, new FuncPointer(m_RecvParser_Character.AnsCharacterRestExp)); // 캐릭터 운동 경험치 획득 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_POINT, new FuncPointer(m_RecvParser_Character.SynUpdatePoint)); // 캐릭터 포인트 갱신이 발생했다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_POINTCHARGE, new FuncPointer(m_RecvParser_Character.SynUpdatePointCharge)); // 캐릭터 포인트 충전 갱신이 발생했다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARGEPOINT, new FuncPointer(m_RecvParser_Character.AnsChargePoint)); // 캐릭터 포인트 충전 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EXCHANGEPOINT, new FuncPointer(m_RecvParser_Character.AnsExchangePoint)); // 캐릭터 포인트 환전 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_USEPOINT, new FuncPointer(m_RecvParser_Character.AnsUsePoint)); // 캐릭터 포인트 사용 응답

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REVIVE, new FuncPointer(m_RecvParser_Character.AnsRevive)); // 캐릭터 부활 요청 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_REVIVE, new FuncPointer(m_RecvParser_Character.SynRevive)); // 캐릭터 부활 신호


		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TRANSFORM, new FuncPointer(m_RecvParser_Character.AnsTransform)); // 캐릭터 변신 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_TRANSFORM, new FuncPointer(m_RecvParser_Character.SynTransform)); // 캐릭터 변신
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REGISTERTRANSFORM, new FuncPointer(m_RecvParser_Character.AnsRegisterTransform)); // 변신 자동 등록 여부

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHANGE_STATE, new FuncPointer(m_RecvParser_Character.AnsChangeState)); // 캐릭터 상태 변경 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHANGE_STATE, new FuncPointer(m_RecvParser_Character.SynChangeState)); // 캐릭터 상태 변경

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHANGE_PVPSTATE,		new FuncPointer(m_RecvParser_Character.AnsChangePvpState));		// 캐릭터 PVP 상태 변경
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHANGE_PVPSTATE,		new FuncPointer(m_RecvParser_Character.SynChangePvpState));		// 캐릭터 PVP 상태 변경 알림

         // Single, batch, and update quick-slot replies are registered under separate commands.
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REGISTER_QUICKSLOT,new FuncPointer(m_RecvParser_Character.AnsRegisterQuickSlot));	// 단축슬롯 등록
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REGISTER_QUICKSLOT_LIST, new FuncPointer(m_RecvParser_Character.AnsRegisterQuickSlotList));	// 단축슬롯 일괄 등록
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATE_QUICKSLOT, new FuncPointer(m_RecvParser_Character.AnsUpdateQuickSlot));		// 단축슬롯 Update
		
		
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_VIEWCHARACTERINFO, new FuncPointer(m_RecvParser_Character.AnsViewCharacterInfo)); // 캐릭터 정보 보기 요청 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_FRIENDLIST, new FuncPointer(m_RecvParser_Character.AnsFriendList)); // 친구 리스트 요청 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_FRIENDINFO, new FuncPointer(m_RecvParser_Character.SynFriendInfo)); // 신규 등록 된 친구 정보
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_INSERTFRIEND, new FuncPointer(m_RecvParser_Character.ReqInsertFriend)); // 친구 추가 메시지 요청
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INSERTFRIEND, new FuncPointer(m_RecvParser_Character.AnsInsertFriend)); // 친구 추가 메시지 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEFIREND, new FuncPointer(m_RecvParser_Character.AnsDeleteFriend)); // 친구 삭제 응답

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTEREVENT, new FuncPointer(m_RecvParser_Character.AnsCharacterEvent)); // 캐릭터 이벤트 요청 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERRANKINGLIST, new FuncPointer(m_RecvParser_Character.AnsCharacterRankingList)); // 캐릭터 랭킹 목록 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERINDUNRANKINGLIST, new FuncPointer(m_RecvParser_Character.AnsCharacterIndunRankingList)); // 인던 가장 큰 데미지로 랭킹
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_RESET_CHARACTER_RANKING, new FuncPointer(m_RecvParser_Character.SynResetCharacterRanking)); // 가장 높은 데미지 리셋
		
		
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_START_CHARACTERLIVINGCONTENTS, new FuncPointer(m_RecvParser_Character.AnsStartCharacterLivingContents)); // 캐릭터 골드 획득 시작
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_START_CHARACTERLIVINGCONTENTS, new FuncPointer(m_RecvParser_Character.SynStartCharacterLivingContents)); // 캐릭터 골드 획득 시작
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_END_CHARACTERLIVINGCONTENTS, new FuncPointer(m_RecvParser_Character.AnsEndCharacterLivingContents)); // 캐릭터 골드 획득 끝
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_END_CHARACTERLIVINGCONTENTS, new FuncPointer(m_RecvParser_Character.SynEndCharacterLivingContents)); // 캐릭터 골드 획득 끝



		#endregion

		#region MonsterPacket

		// None User Action
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SPAWN_MONSTER, new FuncPointer(m_RecvParser_Monster.SynMonsterIn)); // 맵에 몬스터 발생

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MOVE_MONSTER, new FuncPointer(m_RecvParser_Monster.AnsMoveMonster)); // 몬스터 이동 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVE_MONSTER, new FuncPointer(m_RecvParser_Monster.SynMoveMonster)); // 몬스터 이동 응답

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_DESTROY_MONSTER, new FuncPointer(m_RecvParser_Monster.SynMonsterOut)); // 몬스터 소멸
        
        
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_MONSTER_LEV, new FuncPointer(m_RecvParser_Monster.SynMonsterLev)); //몬스터 레벨이 갱신되었다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_MONSTER_HP, new FuncPointer(m_RecvParser_Monster.SynMonsterHp)); //몬스터 체력이 갱신되었다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_MONSTER_PUSHPULL, new FuncPointer(m_RecvParser_Monster.SynMonsterPushPull)); //몬스터 강제이동 갱신이 발생했다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_MONSTER_MOVESPEED, new FuncPointer(m_RecvParser_Monster.SynMonsterMoveSpeed)); //몬스터 이동속도 갱신이 발생했다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_MONSTER_ATTACKSPEED, new FuncPointer(m_RecvParser_Monster.SynMonsterAttackSpeed)); //몬스터 공격속도가 갱신되었다.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_MONSTER_SIZE, new FuncPointer(m_RecvParser_Monster.SynMonsterSize)); //몬스터 사이즈 갱신
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_MONSTER_RESTRIC, new FuncPointer(m_RecvParser_Monster.SynMonsterRestric)); //몬스터 제한 갱신
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_MONSTER_DAMAGE, new FuncPointer(m_RecvParser_Monster.SynMonsterDamage)); //몬스터 데미지 갱신
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_MONSTER_PARENTINFO, new FuncPointer(m_RecvParser_Monster.SynMonsterParentInfo)); //몬스터 부모 정보 갱신
		#endregion

		#region NpcPacket
		// None User Action
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SPAWN_NPC, new FuncPointer(m_RecvParser_Npc.SynNpcIn)); // Npc 발생
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SPAWN_NPCPOSITION, new FuncPointer(m_RecvParser_Npc.SynMoveNpc)); // Npc 위치
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_DESTROY_NPC, new FuncPointer(m_RecvParser_Npc.SynNpcOut)); // Npc 퇴장

		// User Action
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPC_TALK, new FuncPointer(m_RecvParser_Npc.AnsNpcTalk)); // Npc와 대화 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPC_FRIENDSHIP, new FuncPointer(m_RecvParser_Npc.AnsNpcFriendship)); // Npc에게 선물 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPC_FRIENDSHIP_GIFT, new FuncPointer(m_RecvParser_Npc.AnsNpcFriendshipGift)); // Npc에게 보상 받기 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPC_FRIENDSHIP_REWARD, new FuncPointer(m_RecvParser_Npc.AnsNpcFriendshipReward)); // Npc에게 선물 받을 수 있는지 응답
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPC_SHOP_ITEMLIST, new FuncPointer(m_RecvParser_Npc.AnsNpcShopItemList)); // Npc 고정 상점  아이템 리스트: 길드 공헌도
		#endregion

		#region SkillPacket
		// User Action
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_USE_SKILL, new FuncPointer(m_RecvParser_Skill.AnsCharacterUseSKill)); // 스킬 사용 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INIT_SKILL, new FuncPointer(m_RecvParser_Skill.AnsInitSkill)); // 스킬 초기화 정보 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_SKILLCOOLTIME, new FuncPointer(m_RecvParser_Skill.SynSkillCoolTime)); // 스킬 쿨타임 갱신
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_LEARN_SKILL, new FuncPointer(m_RecvParser_Skill.AnsLearnSkill)); // 스킬 배우기 응답

		// None Uaer Action
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTER_USE_SKILL, new FuncPointer(m_RecvParser_Skill.SynCharacterUseSKill)); // 다른 플레이어의 스킬 사용 정보
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTER_USE_SKILL_ASTRA, new FuncPointer(m_RecvParser_Skill.SynCharacterUseSKillAstra)); // 다른 플레이어의 스킬 사용 정보
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_USE_SKILL_TRANSFORM, new FuncPointer(m_RecvParser_Skill.SynCharacterUseSKillTransform)); // 다른 플레이어 변신 스킬 사용 정보

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTER_USE_SKILL, new FuncPointer(m_RecvParser_Skill.SynMonsterUseSKill)); // 몬스터 스킬 사용 정보

		

		// Influence insert, update, and delete are separate commands for characters and for
		// monsters.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INSERT_CHARACTERINFLUENCE, new FuncPointer(m_RecvParser_Skill.SynInsertCharacterInfluence));	// 캐릭터 영향력 추가
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_CHARACTERINFLUENCE, new FuncPointer(m_RecvParser_Skill.SynUpdateCharacterInfluence));	// 캐릭터 영향력 수정
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_DELETE_CHARACTERINFLUENCE, new FuncPointer(m_RecvParser_Skill.SynDeleteCharacterInfluence));	// 캐릭터 영향력 해제
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERINFLUENCE_FAIL,	new FuncPointer(m_RecvParser_Skill.SynCharacterInfluenceFail));		// 캐릭터의 영향력 실패

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INSERT_MONSTERINFLUENCE, new FuncPointer(m_RecvParser_Skill.SynInsertMonsterInfluence));	// 몬스터 영향력 추가
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_MONSTERINFLUENCE, new FuncPointer(m_RecvParser_Skill.SynUpdateMonsterInfluence));	// 몬스터 영향력 수정
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_DELETE_MONSTERINFLUENCE, new FuncPointer(m_RecvParser_Skill.SynDeleteMonsterInfluence));	// 몬스터 영향력 해제

		#endregion

		#region ItemPacket
		// User Action
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EQUIP_ITEM, new FuncPointer(m_RecvParser_Item.AnsEquipItem)); // 아이템 착용 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EQUIP_ITEM, new FuncPointer(m_RecvParser_Item.SynEquipItem)); // 아이템 착용 편의 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MOVE_ITEM, new FuncPointer(m_RecvParser_Item.AnsMoveItem)); // 아이템 이동 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BUY_ITEM, new FuncPointer(m_RecvParser_Item.AnsBuyItem)); // 아이템 구매 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BUY_GUILDSHOP_ITEM, new FuncPointer(m_RecvParser_Item.AnsBuyGuildShopItem)); // 길드 상점 아이템 구매 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SELL_ITEM, new FuncPointer(m_RecvParser_Item.AnsSellItem)); // 아이템 판매 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SPAWN_DROPITEMLIST, new FuncPointer(m_RecvParser_Item.SynDropItemList)); // 아이템 드랍 동기화
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PICK_ITEM, new FuncPointer(m_RecvParser_Item.AnsPickItem)); // 아이템 줍기 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INSERT_ITEM, new FuncPointer(m_RecvParser_Item.SynAddItem)); // 아이템 추가 동기화
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_USE_ITEM, new FuncPointer(m_RecvParser_Item.AnsUseItem)); // 아이템 사용 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_USEBOX_ITEM, new FuncPointer(m_RecvParser_Item.AnsUseBoxItem)); // 상자형 아이템 사용 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GACHA_ITEM, new FuncPointer(m_RecvParser_Item.AnsGachaItem)); // 가챠형 아이템 사용 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REMOVE_ITEM, new FuncPointer(m_RecvParser_Item.AnsRemoveItem)); // 아이템 삭제 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_REMOVE_ITEM, new FuncPointer(m_RecvParser_Item.SynRemoveItem)); // 아이템 삭제 동기화
		
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ENHANCE_ITEM, new FuncPointer(m_RecvParser_Item.AnsEnhanceItem)); // 아이템 강화 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ENHANCE_ITEM, new FuncPointer(m_RecvParser_Item.SynEnhanceItem)); // 아이템 강화 동기화
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REFORGE_ITEM, new FuncPointer(m_RecvParser_Item.AnsReforgeItem)); // 아이템 옵션 변경 응답

		//Weapon, Armor, Accessory + Collection + Wing(CraftLevel, Item_Limit) + Quest(르냑) + Medal(슬롯1 레디무트 포인트, 슬롯3) -> NPC_Craft
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CRAFT_ITEM, new FuncPointer(m_RecvParser_Item.AnsCraftItem)); // 아이템 제작(NPC_CRAFT)

		// Medal Slots@
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POLISHING_ITEM, new FuncPointer(m_RecvParser_Item.AnsPolishingItem));

		// Medal Acc
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EXTRACTING_ITEM, new FuncPointer(m_RecvParser_Item.AnsExtractingItem));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MAKING_ITEM, new FuncPointer(m_RecvParser_Item.AnsMakingItem));

		// 분해
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DECOMPOSE_ITEM, new FuncPointer(m_RecvParser_Item.AnsDecomposeItem));

        // 재료 교환
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ALCHEMY_ITEM, new FuncPointer(m_RecvParser_Item.AnsAlchemyItem));

		// 재료 교환(강제)
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DESCENT_ITEM, new FuncPointer(m_RecvParser_Item.AnsDescentItem));



		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATE_ITEM_LIFETIME, new FuncPointer(m_RecvParser_Item.AnsUpdateItemLifeTime)); // 인벤토리 아이템 갱신 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_ITEM_LIFETIME, new FuncPointer(m_RecvParser_Item.SynUpdateItemLifeTime)); // 인벤토리 아이템 갱신 동기화
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATE_ITEM_DURABILITY, new FuncPointer(m_RecvParser_Item.SynUpdateItemDurability)); // 인벤토리 아이템 갱신 동기화

		// Wing level, equip, and costume replies, plus an equip sync for other characters.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ADD_WING, new FuncPointer(m_RecvParser_Item.AnsAddWing)); // 날개 추가 응답
		
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GROWINGUP_WING, new FuncPointer(m_RecvParser_Item.AnsGrowingUpWing)); // 날개 레벨업 응답 
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EQUIP_WING, new FuncPointer(m_RecvParser_Item.AnsEquipWing)); // 날개 착용 응답 
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHANGE_WINGCOSTUME, new FuncPointer(m_RecvParser_Item.AnsChangeWingCostume)); // 날개 코스튬 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BUY_WINGCOSTUME, new FuncPointer(m_RecvParser_Item.AnsBuyWingCostume)); // 날개 코스튬 구매 응답
		
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EQUIP_WING, new FuncPointer(m_RecvParser_Item.SynEquipWing)); // 날개 착용 동기화

		// Booty and territory handlers are registered under the item parser.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATEBOOTY, new FuncPointer(m_RecvParser_Item.SynUpdateBooty));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TERRITORYLIST, new FuncPointer(m_RecvParser_Item.AnsTerritoryList));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INITTERRITORYLIST, new FuncPointer(m_RecvParser_Item.SynInitTerritoryList));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TERRITORY, new FuncPointer(m_RecvParser_Item.AnsTerritory));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TERRITROYREWARD, new FuncPointer(m_RecvParser_Item.AnsTerritoryReward));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_NOTICETERRITORY, new FuncPointer(m_RecvParser_Item.SynNoticeTerritory));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPGRADETERRITORY, new FuncPointer(m_RecvParser_Item.AnsUpGradeTerritory));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SELLBOOTY, new FuncPointer(m_RecvParser_Item.AnsSellBooty));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_LEVELUPBOOTY, new FuncPointer(m_RecvParser_Item.AnsLevelUpBooty));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EXPANDINVEN, new FuncPointer(m_RecvParser_Item.AnsExpandInven)); // 인벤토리 확장 응답

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GIFTLIST, new FuncPointer(m_RecvParser_Item.AnsGiftList)); // 선물 리스트 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GIFTLIST, new FuncPointer(m_RecvParser_Item.SynGiftList)); // 선물 리스트 동기화
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_RECVGIFTLIST, new FuncPointer(m_RecvParser_Item.AnsRecvGiftList)); // 선물 수령 응답

		// 장터 커넥팅
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ITEMMARKET, new FuncPointer(m_RecvParser_Item.AnsItemMarket));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ITEMLIST_INMARKET, new FuncPointer(m_RecvParser_Item.AnsItemListInMarket));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SELLITEM_INMARKET, new FuncPointer(m_RecvParser_Item.AnsSellItemInMarket));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BUYITEM_INMARKET, new FuncPointer(m_RecvParser_Item.AnsBuyItemInMarket));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_BUYITEM_INMARKET, new FuncPointer(m_RecvParser_Item.SynBuyItemInMarket));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_RECVITEM_INMARKET, new FuncPointer(m_RecvParser_Item.AnsRecvItemInMarket));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ITEMLOGLIST_INMARKET, new FuncPointer(m_RecvParser_Item.AnsItemLogListInMarket));

		#endregion

		#region CheatPacket
		// Replies to cheat commands. They are registered like every other command and have no
		// guard here.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATMOVEMAP, new FuncPointer(m_RecvParser_Cheat.AnsCheatMoveMap)); // 치트 맵이동
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDPOINT, new FuncPointer(m_RecvParser_Cheat.AnsCheatAddPoint)); // 치트 포인트 추가 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDITEM, new FuncPointer(m_RecvParser_Cheat.AnsCheatAddItem)); // 치트 아이템 추가 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDBOOTY, new FuncPointer(m_RecvParser_Cheat.AnsCheatAddBooty)); // 치트 전리품 추가 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATRECALLMONSTER, new FuncPointer(m_RecvParser_Cheat.AnsCheatRecallMonster)); // 치트 몬스터 소환 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATLEVEUP, new FuncPointer(m_RecvParser_Cheat.AnsCheatLevelUp)); // 치트 레벨업 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDEXP, new FuncPointer(m_RecvParser_Cheat.AnsCheatAddExp)); // 치트 경험치 추가 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATSETRESTEXP, new FuncPointer(m_RecvParser_Cheat.AnsCheatSetRestExp)); // 치트 레스트경험치 설정 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATDAMAGEMONSTERHP, new FuncPointer(m_RecvParser_Cheat.AnsCheatDamageMonsterHp)); // 치트 몬스터HP 조작 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATKILLMONSTER, new FuncPointer(m_RecvParser_Cheat.AnsCheatKillMonster)); // 치트 몬스터 전체 죽이기 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATENHANCEITEM, new FuncPointer(m_RecvParser_Cheat.AnsCheatEnhanceItem)); // 치트 아이템 강화 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATREFORGEITEM, new FuncPointer(m_RecvParser_Cheat.AnsCheatReforgeItem)); // 치트 옵션 변경 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCLEARINVEN, new FuncPointer(m_RecvParser_Cheat.AnsCheatClearInven)); // 치트 인벤토리 비우기 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATINITACHIEVE, new FuncPointer(m_RecvParser_Cheat.AnsCheatInitAchieve)); // 치트 업적 초기화 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCLEARQUEST, new FuncPointer(m_RecvParser_Cheat.AnsCheatClearQuest)); // 치트 현재 퀘스트 지우기 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATRESETQUEST, new FuncPointer(m_RecvParser_Cheat.AnsCheatResetQuest)); // 치트 현재 퀘스트 리셋 초기화 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCLEARALLQUEST, new FuncPointer(m_RecvParser_Cheat.AnsCheatClearAllQuest)); // 치트 퀘스트 클리어 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATWINGGROWUP, new FuncPointer(m_RecvParser_Cheat.AnsCheatWingGrowUp)); // 치트 날개레벨업 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATTERRITORYREDUCETIME, new FuncPointer(m_RecvParser_Cheat.AnsCheatTerritoryReduceTime));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDINFLUECE, new FuncPointer(m_RecvParser_Cheat.AnsCheatAddInfluece));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCLEARINFLUECE, new FuncPointer(m_RecvParser_Cheat.AnsCheatClearInfluece));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCHARGETP, new FuncPointer(m_RecvParser_Cheat.AnsCheatChargeTp));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATTRANSFORM, new FuncPointer(m_RecvParser_Cheat.AnsCheatTransform));

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATINITINDUN, new FuncPointer(m_RecvParser_Cheat.AnsCheatInitIndun));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATEXPANDINVEN, new FuncPointer(m_RecvParser_Cheat.AnsCheatExpandInven));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDGUILDEXP, new FuncPointer(m_RecvParser_Cheat.AnsCheatAddGuildExp));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDGUILDMEMBERCONTRIB, new FuncPointer(m_RecvParser_Cheat.AnsCheatAddGuildMemberContrib));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCHANGEGULDMASTER, new FuncPointer(m_RecvParser_Cheat.AnsCheatChangeGuildMaster));
		#endregion

		#region QuestPacket
		// Quest pushes and replies. SYN_QUESTINFO is the server-driven progress update.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_QUESTINFO, new FuncPointer(m_RecvParser_Quest.SynQuestInfo)); // 퀘스트 갱신 정보 : 서버 -> 클라이언트 동기화
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ADDQUEST, new FuncPointer(m_RecvParser_Quest.AnsAddQuest)); // 퀘스트 추가
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUESTREWARD, new FuncPointer(m_RecvParser_Quest.AnsQuestReward)); // 퀘스트 완료
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUESTLIST, new FuncPointer(m_RecvParser_Quest.AnsQuestList)); // 퀘스트 전체 리스트
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CLEAR_DAILYQUEST, new FuncPointer(m_RecvParser_Quest.AnsClearDailyQuest)); // 일일퀘스트 리스트 초기화
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUESTPROCESS, new FuncPointer(m_RecvParser_Quest.AnsQuestProcess)); // 단일 퀘스트 (진행정보) 리스트
		#endregion

		#region AchievePacket
		// Achievement list, reward, and event replies, plus server-pushed updates and resets.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REWARDACHIEVE, new FuncPointer(m_RecvParser_Achieve.AnsRewardAchieve)); // 업적 완료 보상 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ACHIEVELIST, new FuncPointer(m_RecvParser_Achieve.AnsAchieveList)); // 업적 목록 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ACHIEVEINFO, new FuncPointer(m_RecvParser_Achieve.SynAchieveInfo)); // 업적 갱신 정보 : 서버 -> 클라이언트 동기화
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ACHIEVEINIT, new FuncPointer(m_RecvParser_Achieve.SynAchieveInit)); // 업적 갱신 정보 : 서버 -> 클라이언트 동기화
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ACHIEVEEVENTLIST, new FuncPointer(m_RecvParser_Achieve.AnsAchieveEventList));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ACHIEVEEVENTLIST, new FuncPointer(m_RecvParser_Achieve.SynAchieveEventList));
		#endregion

		#region MailPacket
		// Mail replies, including pushes for a single new mail and for the new-mail count.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POSTLIST, new FuncPointer(m_RecvParser_Mail.AnsPostList)); // 메일 리스트 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POSTINFO, new FuncPointer(m_RecvParser_Mail.AnsPostInfo)); // 메일 정보 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GETPOSTITEM, new FuncPointer(m_RecvParser_Mail.AnsGetPostItem)); // 메일 안에 첨부 아이템 받기 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEPOST, new FuncPointer(m_RecvParser_Mail.AnsDeletePost)); // 메일 삭제 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CLEARPOSTLIST, new FuncPointer(m_RecvParser_Mail.AnsClearPostList)); // 메일 비우기 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ADDPOST, new FuncPointer(m_RecvParser_Mail.AnsAddPost)); // 신규 메일 알림 (1개)
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POSTCOUNT, new FuncPointer(m_RecvParser_Mail.AnsPostCount)); // 신규 메일 개수 알림
		#endregion

		#region InDunPacket
		// Instance dungeon matching, the ready check, state, reward, and mission replies.
		// REQ_READYMATCHINGINDUN is a request sent from the server to this client.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MATCHINGINDUN, new FuncPointer(m_RecvParser_InDun.AnsMatchingIndun)); // 인던 매칭 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MATCHINGINDUN, new FuncPointer(m_RecvParser_InDun.SynMatchingIndun)); // 인던 매칭 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELMATCHINGINDUN, new FuncPointer(m_RecvParser_InDun.AnsCancelMatchingIndun)); // 인던 매칭 취소 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_READYMATCHINGINDUN, new FuncPointer(m_RecvParser_InDun.ReqReadyMatchingIndun)); // 인던 매칭 준비 요청
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_READYMATCHINGINDUN, new FuncPointer(m_RecvParser_InDun.AnsReadyMatchingIndun)); // 인던 매칭 준비 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INVITEMATCHINGINDUN, new FuncPointer(m_RecvParser_InDun.AnsInviteMatchingIndun)); // 인던 매칭 초대 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINMATCHINGINDUN, new FuncPointer(m_RecvParser_InDun.AnsJoinMatchingIndun)); // 인던 매칭 참가 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNSTATE, new FuncPointer(m_RecvParser_InDun.SynIndunState)); // 인던 상태
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNSTATUS, new FuncPointer(m_RecvParser_InDun.SynIndunStatus)); // 인던 진행 정보
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNSCENE, new FuncPointer(m_RecvParser_InDun.SynIndunScene)); // 인던 씬
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNCLEAR, new FuncPointer(m_RecvParser_InDun.SynIndunClear)); // 인던 클리어
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNREWARD, new FuncPointer(m_RecvParser_InDun.AnsIndunReward)); // 인던 보상 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNLIST, new FuncPointer(m_RecvParser_InDun.AnsIndunList)); // 인던 목록 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNENTER, new FuncPointer(m_RecvParser_InDun.AnsIndunEnter)); // 인던 입장 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNMISSION, new FuncPointer(m_RecvParser_InDun.AnsIndunMission)); // 인던 미션 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CONFIRMINDUNMISSION, new FuncPointer(m_RecvParser_InDun.AnsConfirmIndunMission)); // 인던 미션 확인 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CLEARINDUNMISSION, new FuncPointer(m_RecvParser_InDun.AnsClearIndunMission)); // 인던 미션 완료 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INITINDUNCOUNT, new FuncPointer(m_RecvParser_InDun.AnsInitIndunCount)); // 인던 입장 횟수 초기화 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNEVENTRANKING, new FuncPointer(m_RecvParser_InDun.AnsIndunEventRanking)); // 이벤트 인던 랭킹 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ARENAEVENTSCORE, new FuncPointer(m_RecvParser_InDun.AnsArenaEventScore)); // 아레나 점수 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ARENAEVENTSCORE, new FuncPointer(m_RecvParser_InDun.SynArenaEventScore)); // 아레나 점수 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ARENAEVENTRANKING, new FuncPointer(m_RecvParser_InDun.AnsArenaEventRanking)); // 아레나 랭킹 응답
		// Matching, cancel, and state replies for the arena, PVP, guild war, siege war, and battle
		// event modes.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ARENAEVENTMATCHING, new FuncPointer(m_RecvParser_InDun.AnsArenaEventMatching)); // 아레나 매칭 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SELECTARENACHARACTER, new FuncPointer(m_RecvParser_InDun.AnsSelectArenaCharacter)); // 아레나 상대 선택 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PVPEVENTMATCHING, new FuncPointer(m_RecvParser_InDun.AnsPvpEventMatching)); // PVP 매칭 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELPVPEVENTMATCHING, new FuncPointer(m_RecvParser_InDun.AnsCancelPvpEventMatching)); // PVP 매칭 취소 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PVPEVENTMATCHINGSTATE, new FuncPointer(m_RecvParser_InDun.AnsPvpEventMatchingState)); // PVP 매칭 상태 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDWAREVENTMATCHING, new FuncPointer(m_RecvParser_InDun.AnsGuildWarEventMatching)); // 길드전 매칭 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELGUILDWAREVENTMATCHING, new FuncPointer(m_RecvParser_InDun.AnsCancelGuildWarEventMatching)); // 길드전 매칭 취소 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDWAREVENTMATCHINGSTATE, new FuncPointer(m_RecvParser_InDun.AnsGuildWarEventMatchingState)); // 길드전 매칭 상태 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SIEGEWAREVENTMATCHING, new FuncPointer(m_RecvParser_InDun.AnsSiegeWarEventMatching)); // 공성전 매칭 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SIEGEWAREVENTMATCHINGSTATE, new FuncPointer(m_RecvParser_InDun.AnsSiegeWarEventMatchingState)); // 공성전 매칭 상태 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SIEGEWAREVENTMATCHINGSTATE, new FuncPointer(m_RecvParser_InDun.SynSiegeWarEventMatchingState)); // 공성전 매칭 상태 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATESIEGEWAREVENTTAX, new FuncPointer(m_RecvParser_InDun.AnsUpdateSiegeWarEventTax)); // 공성전 세율 변경 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DISTRIBSIEGEWAREVENTTAX, new FuncPointer(m_RecvParser_InDun.AnsDistribSiegeWarEventTax)); // 공성전 세금 분배 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATESIEGEWAREVENTTAX, new FuncPointer(m_RecvParser_InDun.SynUpdateSiegeWarEventTax)); // 공성전 세율 변경 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SIEGEWAREVENTGUILD, new FuncPointer(m_RecvParser_InDun.AnsSiegeWarEventGuild)); // 공성전 길드 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BATTLEEVENTMATCHING, new FuncPointer(m_RecvParser_InDun.AnsBattleEventMatching)); // 전장 매칭 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELBATTLEEVENTMATCHING, new FuncPointer(m_RecvParser_InDun.AnsCancelBattleEventMatching)); // 전장 매칭 취소 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BATTLEEVENTMATCHINGSTATE, new FuncPointer(m_RecvParser_InDun.AnsBattleEventMatchingState)); // 전장 매칭 상태 응답
		// Pushes for the in-dungeon score, member state, objects, and regeneration.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNSCORE, new FuncPointer(m_RecvParser_InDun.SynIndunScore)); // 인던 점수
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNMEMBERSCORE, new FuncPointer(m_RecvParser_InDun.SynIndunMemberScore)); // 인던 멤버 점수
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNMEMBERSTATE, new FuncPointer(m_RecvParser_InDun.SynIndunMemberState)); // 인던 멤버 상태
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNOBJECT, new FuncPointer(m_RecvParser_InDun.SynIndunObject)); // 인던 오브젝트
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNREGEN, new FuncPointer(m_RecvParser_InDun.SynIndunRegen)); // 인던 리젠
		#endregion

		#region ChatPacket
		// Chat messages and the system notice variants.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHATTINGMSG, new FuncPointer(m_RecvParser_Chat.AnsChattingMsg)); // 채팅 메시지
		
		// System Message
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SYSTEM_NOTICE, new FuncPointer(m_RecvParser_Chat.SynSystemNotice)); // 시스템 메시지
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SYSTEM_NOTICEEX, new FuncPointer(m_RecvParser_Chat.SynSystemNoticeEx)); // 시스템 메시지EX
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SYSTEM_GUILDNOTICE, new FuncPointer(m_RecvParser_Chat.SynSystemGuildNotice)); // 길드 시스템 메시지
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SYSTEM_NOTICEMSG, new FuncPointer(m_RecvParser_Chat.SynSystemNoticeMsg)); // 시스템 전체 공지사항
		#endregion

		#region GuildPacket
		// Guild handlers. The 문파 labels in these comments refer to the guild system.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CREATEGUILD, new FuncPointer(m_RecvParser_Guild.AnsCreateGuild)); // 문파생성 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUITGUILD, new FuncPointer(m_RecvParser_Guild.AnsQuitGuild)); // 문파 탈퇴 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_QUITGUILD, new FuncPointer(m_RecvParser_Guild.SynQuitGuild)); // 문파 멤버 탈퇴 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDINFO, new FuncPointer(m_RecvParser_Guild.AnsGuildInfo)); // 문파정보 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDLIST, new FuncPointer(m_RecvParser_Guild.AnsGuildList)); // 문파 리스트 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINWAITGUILDINFO, new FuncPointer(m_RecvParser_Guild.AnsJoinWaitGuildInfo)); // 가입된 정보 개방 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDHISTORYLIST, new FuncPointer(m_RecvParser_Guild.AnsGuildHistoryList)); // 문파 히스토리 리스트 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINGUILD, new FuncPointer(m_RecvParser_Guild.AnsJoinGuild)); // 문파 가입 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_JOINGUILD, new FuncPointer(m_RecvParser_Guild.SynJoinGuild)); // 문파 멤버 가입 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_JOINWAITGUILD, new FuncPointer(m_RecvParser_Guild.SynJoinWaitGuild)); // 정예 전원 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINWAITGUILD, new FuncPointer(m_RecvParser_Guild.AnsJoinWaitGuild)); // 문파 가입 대기 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELJOINGUILD, new FuncPointer(m_RecvParser_Guild.AnsCancelJoinGuild)); // 문파 가입 취소 응답
		// REQ_INVITEGUILD is an invitation the server forwards to this client.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_INVITEGUILD, new FuncPointer(m_RecvParser_Guild.ReqInviteGuild)); // 문파 초대 요청
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INVITEGUILD, new FuncPointer(m_RecvParser_Guild.AnsInviteGuild)); // 문파 초대 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REJECTGUILDMEMBER, new FuncPointer(m_RecvParser_Guild.AnsRejectGuildMember)); // 문파 가입 거절 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDWAITLIST, new FuncPointer(m_RecvParser_Guild.AnsGuildWaitList)); // 문파 가입 대기자 목록 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDCONTRIBSTATE, new FuncPointer(m_RecvParser_Guild.AnsGuildContribState)); // 문파 기부 상태 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDCONTRIB, new FuncPointer(m_RecvParser_Guild.AnsGuildContrib)); // 문파 기부 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDMEMBERCONTRIB, new FuncPointer(m_RecvParser_Guild.SynGuildMemberContrib)); // 문파멤버의 기부 수치 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDEXP, new FuncPointer(m_RecvParser_Guild.SynGuildExp)); // 문파 경험치 변경 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDRANKING, new FuncPointer(m_RecvParser_Guild.SynGuildRanking)); // 문파 랭킹 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INSERTGUILDSKILL, new FuncPointer(m_RecvParser_Guild.AnsInsertGuildSkill)); // 문파 스킬 습득 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INSERTGUILDSKILL, new FuncPointer(m_RecvParser_Guild.SynInsertGuildSkill)); // 문파 스킬 습득 케스팅 중 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDSHOPITEMLIST, new FuncPointer(m_RecvParser_Guild.AnsGuildShopItemList)); // 길드 상점 아이템 리스트
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDRECRUITINFO, new FuncPointer(m_RecvParser_Guild.AnsGuildRecruitInfo)); // 길드 모집 정보 응답
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SETGUILDRECRUIT, new FuncPointer(m_RecvParser_Guild.SynSetGuildRecruit)); // 길드 모집 설정 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SETGUILDRECRUITMSG, new FuncPointer(m_RecvParser_Guild.SynSetGuildRecruitmsg)); // 길드 모집 메시지 설정 알림
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHANGEGUILDMASTER, new FuncPointer(m_RecvParser_Guild.SynChangeGuildMaster)); // 길드마스터 변경
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHANGEGUILDPOSITION, new FuncPointer(m_RecvParser_Guild.SynChangeGuildPosition)); // 길드멤버 직책 변경
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ACCEPTJOINGUILD, new FuncPointer(m_RecvParser_Guild.AnsAcceptJoinGuild));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEGUILD, new FuncPointer(m_RecvParser_Guild.AnsDeleteGuild));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDCHATLIST, new FuncPointer(m_RecvParser_Guild.AnsGuildChatList));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SETGUILDNOTICE, new FuncPointer(m_RecvParser_Guild.SynSetGuildNotice));

		// Guild member presence, errors, and guild boss recall and reward handlers.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDMEMBERINFO, new FuncPointer(m_RecvParser_Guild.SynGuildMemberInfo));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDIN, new FuncPointer(m_RecvParser_Guild.SynGuildIn));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDOUT, new FuncPointer(m_RecvParser_Guild.SynGuildOut));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDERROR, new FuncPointer(m_RecvParser_Guild.SynGuildError));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDBOSSLIST, new FuncPointer(m_RecvParser_Guild.AnsGuildBossList));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_RECALLGUILDBOSS, new FuncPointer(m_RecvParser_Guild.AnsRecallGuildBoss));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_RECALLGUILDBOSS, new FuncPointer(m_RecvParser_Guild.SynRecallGuildBoss));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDBOSSRECALLEFFECT, new FuncPointer(m_RecvParser_Guild.SynGuildBossRecallEffect));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDBOSSREWARD, new FuncPointer(m_RecvParser_Guild.SynGuildBossReward));

		#endregion

		#region AttendancePacket
		// Attendance list and reward replies.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ATTEND, new FuncPointer(m_RecvParser_Attend.AnsAttendList));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ATTENDREWARD, new FuncPointer(m_RecvParser_Attend.AnsAttendReward));

		#endregion
		
		#region EventPacket
        // The event list and clear handlers live in this class; the per-mode event updates go to
        // the dungeon parser.
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENTCLEAR, new FuncPointer(SynEventClear));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENTLIST, new FuncPointer(SynEventList));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENT_INDUN, new FuncPointer(m_RecvParser_InDun.SynIndunEventUpdate));

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENT_ARENA, new FuncPointer(m_RecvParser_InDun.SynArenaEventUpdate));

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENT_PVP, new FuncPointer(m_RecvParser_InDun.SynPvpEventUpdate));

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENT_GUILDWAR, new FuncPointer(m_RecvParser_InDun.SynGuildWarEventUpdate));

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENT_SIEGEWAR, new FuncPointer(m_RecvParser_InDun.SynSiegeWarEventUpdate));

		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENT_BATTLE, new FuncPointer(m_RecvParser_InDun.SynBattleEventUpdate));

		#endregion
		
		#region PartyPacket
		// Party handlers. REQ_JOINPARTY is a join request the server forwards to this client.
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_JOINPARTY, new FuncPointer(m_RecvParser_Party.ReqJoinParty));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINPARTY, new FuncPointer(m_RecvParser_Party.AnsJoinParty));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUITPARTY, new FuncPointer(m_RecvParser_Party.AnsQuitParty));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PARTYMEMBER, new FuncPointer(m_RecvParser_Party.SynPartyMember));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PARTYMEMBERINFO, new FuncPointer(m_RecvParser_Party.SynPartyMemberInfo));
		m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PVPTEAM_MEMBER, new FuncPointer(m_RecvParser_Party.SynPvpTeamMember));
		#endregion

		#region CashPacket
		// Cash shop, payment, and coupon replies.
		m_FuncPointerMap.Add(EPAKCETCMD.ANS_CASHITEMLIST, new FuncPointer(m_RecvParser_Cash.AnsCashItemList));
		m_FuncPointerMap.Add(EPAKCETCMD.ANS_CASHITEMEVENTLIST, new FuncPointer(m_RecvParser_Cash.AnsCashItemEventList));
		m_FuncPointerMap.Add(EPAKCETCMD.SYN_CASHITEMEVENTLIST, new FuncPointer(m_RecvParser_Cash.SynCashItemEventList));
		m_FuncPointerMap.Add(EPAKCETCMD.ANS_BUYCASHITEM, new FuncPointer(m_RecvParser_Cash.AnsBuyCashItem));
        m_FuncPointerMap.Add(EPAKCETCMD.ANS_PAYMENT_PAYLOAD, new FuncPointer(m_RecvParser_Cash.AnsPaymentPayload));
        m_FuncPointerMap.Add(EPAKCETCMD.ANS_PAYMENT_PURCHASE_PRODUCT, new FuncPointer(m_RecvParser_Cash.AnsPaymentPurchaseProduct));
		m_FuncPointerMap.Add(EPAKCETCMD.ANS_CANCEL_PAYMENT_PURCHASE, new FuncPointer(m_RecvParser_Cash.AnsCancelPaymentPurchase));
		m_FuncPointerMap.Add(EPAKCETCMD.ANS_PAYMENT_LOG_LIST, new FuncPointer(m_RecvParser_Cash.AnsPaymentLogList));
		m_FuncPointerMap.Add(EPAKCETCMD.ANS_WITHDRAW_PAYMENT, new FuncPointer(m_RecvParser_Cash.AnsWithdrawPayment));
		m_FuncPointerMap.Add(EPAKCETCMD.ANS_RECV_COUPON, new FuncPointer(m_RecvParser_Cash.AnsRecvCoupon));


        #region Server_Event
        // Server-wide event list, insert, and erase pushes, each followed by an event refresh.
        m_FuncPointerMap.Add(EPAKCETCMD.SYN_SERVEREVENTLIST,	new FuncPointer(SynServerEventList));
        m_FuncPointerMap.Add(EPAKCETCMD.SYN_INSERTSERVEREVENT,	new FuncPointer(SynInsertServerEvent));
        m_FuncPointerMap.Add(EPAKCETCMD.SYN_ERASESERVEREVENT,	new FuncPointer(SynEraseServerEvent));
        #endregion



		#endregion
    }
}
