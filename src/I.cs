using System.Collections.Generic;
using LitJson;

/// <summary>
/// The registries of the game's fixed classes, built once on first use (no Unity object is
/// needed). HERO is keyed by _className, MONSTERS and PET by _sName, TRAP by _tName and TASK by
/// the task class name that a mission's task[i].name holds. Each holds one shared instance.
/// </summary>
public static class I
{
	/// <summary>
	/// The three keys are the class names that HomeScene.changeHero writes into status "class".
	/// PASSIVE's CHAR field uses the same names, plus "all".
	/// </summary>
	public static Dictionary<string, iHero> HERO = new Dictionary<string, iHero> {
		{ "monk", new hMonk () },
		{ "mage", new hMage () },
		{ "archer", new hArcher () }
	};

	/// <summary>
	/// All monsters share this one table whatever prefix their class name has, 28 entries in all. A
	/// new monster goes here under its _sName. Keys are matched exactly and some are spelled as
	/// they stand, such as "minotauru". A key written twice makes the collection initializer throw
	/// ArgumentException, which breaks the whole class as the first note says.
	/// </summary>
	public static Dictionary<string, iMonster> MONSTERS = new Dictionary<string, iMonster> {
		{ "bat", new mBat () },
		{ "cerberus", new mCerberus () },
		{ "chomper", new mChomper () },
		{ "dryad", new mDryad () },
		{ "evileye", new mEvileye () },
		{ "gargoyle", new mGargoyle () },
		{ "ghost", new mGhost () },
		{ "imp", new mImp () },
		{ "manticore", new mManticore () },
		{ "medusa", new mMedusa () },
		{ "minotauru", new mMinotauru () },
		{ "orcfighter", new mOrcFighter () },
		{ "orcmage", new mOrcMage () },
		{ "slimeblue", new mSlimeBlue () },
		{ "slimegreen", new mSlimeGreen () },
		{ "udarcher", new mUdArcher () },
		{ "udfighter", new mUdFighter () },
		{ "zombie", new mZombie () },
		{ "cyclops", new bCyclops () },
		{ "darkknight", new bDarkknight () },
		{ "dragon", new bDragon () },
		{ "golem", new bGolem () },
		{ "satan", new bSatan () },
		{ "skeletonking", new bSkeletonKing () },
		{ "slimeking", new bSlimeKing () },
		{ "tartarus", new bTartarus () },
		{ "vampire", new bVampire () },
		{ "werewolf", new bWerewolf () }
	};

	/// <summary>
	/// Nine pets, each keyed by _sName, with "pangrin" spelled as it stands. Dictionary enumeration
	/// order is not part of its contract, so any code that lists pets in a fixed order should not
	/// take that order from this table.
	/// </summary>
	public static Dictionary<string, iPet> PET = new Dictionary<string, iPet> {
		{ "bear", new pBear () },
		{ "blackcat", new pBlackCat () },
		{ "cobra", new pCobra () },
		{ "dog", new pDog () },
		{ "fox", new pFox () },
		{ "lion", new pLion () },
		{ "monkey", new pMonkey () },
		{ "panda", new pPanda () },
		{ "pangrin", new pPangrin () }
	};

	/// <summary>
	/// These keys name the trap kinds. They are not the trapType values: MAP.getMap marks a tile
	/// only as "obstacle" or "trap", and SM.randomTiles then makes the trap itself.
	/// </summary>
	public static Dictionary<string, iTrap> TRAP = new Dictionary<string, iTrap> {
		{ "ice", new tIce () },
		{ "lava", new tLava () },
		{ "nail", new tNail () },
		{ "stone", new tStone () },
		{ "tomb", new tTomb () }
	};

	/// <summary>
	/// The default string comparer is ordinal and case-sensitive. A mission's task[i].name must
	/// therefore match a key here letter for letter, with the spellings exactly as written.
	/// </summary>
	public static Dictionary<string, iTask> TASK = new Dictionary<string, iTask> {
		{ "BlockAllFromMonster", new BlockAllFromMonster () },
		{ "Destroy", new Destroy () },
		{ "HurtLessThen", new HurtLessThen () },
		{ "KillMonster", new KillMonster () },
		{ "KillMonsterByElement", new KillMonsterByElement () },
		{ "KillMonsterFirst", new KillMonsterFirst () },
		{ "KillMonsterLast", new KillMonsterLast () },
		{ "KillMonsterLessThen", new KillMonsterLessThen () },
		{ "NoHurtByMonster", new NoHurtByMonster () },
		{ "NoHurtByTrap", new NoHurtByTrap () },
		{ "NoUseSkill", new NoUseSkill () },
		{ "OneHitMoreThen", new OneHitMoreThen () },
		{ "RoundLessThen", new RoundLessThen () },
		{ "StepLessThen", new StepLessThen () },
		{ "TotalHitMoreThen", new TotalHitMoreThen () }
	};

	/// <summary>
	/// Passive name (the text after "Passive " in a card attr) -> label (its L key), CHAR (the
	/// class of the cards that carry it, or "all") and, for the passives of one element, COLOR
	/// (the tile colour 1 fire, 2 water, 3 earth that SM.isNewPassive requires).
	/// </summary>
	public static JsonData PASSIVE = JsonMapper.ToObject (
		"{" +
		"\"baibuchuanyang\":{\"label\":\"Passive baibuchuanyang\",\"CHAR\":\"archer\",\"COLOR\":3}," +
		"\"baibuchuanyang2\":{\"label\":\"Passive baibuchuanyang2\",\"CHAR\":\"archer\",\"COLOR\":3}," +
		"\"beishuiyizhan\":{\"label\":\"Passive beishuiyizhan\",\"CHAR\":\"monk\",\"COLOR\":2}," +
		"\"budongrushan\":{\"label\":\"Passive budongrushan\",\"CHAR\":\"monk\"}," +
		"\"budongrushan2\":{\"label\":\"Passive budongrushan2\",\"CHAR\":\"monk\"}," +
		"\"chengshengzhuiji\":{\"label\":\"Passive chengshengzhuiji\",\"CHAR\":\"monk\",\"COLOR\":2}," +
		"\"chengshengzhuiji2\":{\"label\":\"Passive chengshengzhuiji2\",\"CHAR\":\"monk\",\"COLOR\":2}," +
		"\"chongji\":{\"label\":\"Passive chongji\",\"CHAR\":\"all\",\"COLOR\":2}," +
		"\"chongji2\":{\"label\":\"Passive chongji2\",\"CHAR\":\"all\",\"COLOR\":2}," +
		"\"dongxi\":{\"label\":\"Passive dongxi\",\"CHAR\":\"archer\"}," +
		"\"dongxi2\":{\"label\":\"Passive dongxi2\",\"CHAR\":\"archer\"}," +
		"\"fengjuancanyun\":{\"label\":\"Passive fengjuancanyun\",\"CHAR\":\"archer\"}," +
		"\"handizhanxue\":{\"label\":\"Passive handizhanxue\",\"CHAR\":\"all\",\"COLOR\":3}," +
		"\"handizhanxue2\":{\"label\":\"Passive handizhanxue2\",\"CHAR\":\"all\",\"COLOR\":3}," +
		"\"handizhanxue3\":{\"label\":\"Passive handizhanxue3\",\"CHAR\":\"all\",\"COLOR\":3}," +
		"\"huoyanxuanwo\":{\"label\":\"Passive huoyanxuanwo\",\"CHAR\":\"mage\"}," +
		"\"huoyanxuanwo2\":{\"label\":\"Passive huoyanxuanwo2\",\"CHAR\":\"mage\"}," +
		"\"huozhige\":{\"label\":\"Passive huozhige\",\"CHAR\":\"all\",\"COLOR\":1}," +
		"\"huozhige2\":{\"label\":\"Passive huozhige2\",\"CHAR\":\"all\",\"COLOR\":1}," +
		"\"jinjijiebei\":{\"label\":\"Passive jinjijiebei\",\"CHAR\":\"archer\",\"COLOR\":3}," +
		"\"jiqiao\":{\"label\":\"Passive jiqiao\",\"CHAR\":\"archer\",\"COLOR\":1}," +
		"\"jiqiao2\":{\"label\":\"Passive jiqiao2\",\"CHAR\":\"archer\",\"COLOR\":1}," +
		"\"liumangxing\":{\"label\":\"Passive liumangxing\",\"CHAR\":\"archer\"}," +
		"\"liushuizhuangjia\":{\"label\":\"Passive liushuizhuangjia\",\"CHAR\":\"mage\",\"COLOR\":2}," +
		"\"liushuizhuangjia2\":{\"label\":\"Passive liushuizhuangjia2\",\"CHAR\":\"mage\",\"COLOR\":2}," +
		"\"mingjingzhishui\":{\"label\":\"Passive mingjingzhishui\",\"CHAR\":\"all\",\"COLOR\":2}," +
		"\"mingjingzhishui2\":{\"label\":\"Passive mingjingzhishui2\",\"CHAR\":\"all\",\"COLOR\":2}," +
		"\"panbingzhe\":{\"label\":\"Passive panbingzhe\",\"CHAR\":\"all\",\"COLOR\":2}," +
		"\"panbingzhe2\":{\"label\":\"Passive panbingzhe2\",\"CHAR\":\"all\",\"COLOR\":2}," +
		"\"panbingzhe3\":{\"label\":\"Passive panbingzhe3\",\"CHAR\":\"all\",\"COLOR\":2}," +
		"\"pingdeng\":{\"label\":\"Passive pingdeng\",\"CHAR\":\"mage\"}," +
		"\"pohuai\":{\"label\":\"Passive pohuai\",\"CHAR\":\"monk\"}," +
		"\"pohuai2\":{\"label\":\"Passive pohuai2\",\"CHAR\":\"monk\"}," +
		"\"qishangquan\":{\"label\":\"Passive qishangquan\",\"CHAR\":\"monk\",\"COLOR\":1}," +
		"\"qishangquan2\":{\"label\":\"Passive qishangquan2\",\"CHAR\":\"monk\",\"COLOR\":1}," +
		"\"qixi\":{\"label\":\"Passive qixi\",\"CHAR\":\"archer\",\"COLOR\":1}," +
		"\"shengshengbuxi\":{\"label\":\"Passive shengshengbuxi\",\"CHAR\":\"all\",\"COLOR\":3}," +
		"\"shengshengbuxi2\":{\"label\":\"Passive shengshengbuxi2\",\"CHAR\":\"all\",\"COLOR\":3}," +
		"\"shuihua\":{\"label\":\"Passive shuihua\",\"CHAR\":\"mage\",\"COLOR\":2}," +
		"\"shuihua2\":{\"label\":\"Passive shuihua2\",\"CHAR\":\"mage\",\"COLOR\":2}," +
		"\"shuizhige\":{\"label\":\"Passive shuizhige\",\"CHAR\":\"all\",\"COLOR\":2}," +
		"\"shuizhige2\":{\"label\":\"Passive shuizhige2\",\"CHAR\":\"all\",\"COLOR\":2}," +
		"\"tahuoxingxue\":{\"label\":\"Passive tahuoxingxue\",\"CHAR\":\"all\",\"COLOR\":1}," +
		"\"tahuoxingxue2\":{\"label\":\"Passive tahuoxingxue2\",\"CHAR\":\"all\",\"COLOR\":1}," +
		"\"tahuoxingxue3\":{\"label\":\"Passive tahuoxingxue3\",\"CHAR\":\"all\",\"COLOR\":1}," +
		"\"tiaojie\":{\"label\":\"Passive tiaojie\",\"CHAR\":\"mage\"}," +
		"\"tupo\":{\"label\":\"Passive tupo\",\"CHAR\":\"all\",\"COLOR\":1}," +
		"\"tupo2\":{\"label\":\"Passive tupo2\",\"CHAR\":\"all\",\"COLOR\":1}," +
		"\"tuzhige\":{\"label\":\"Passive tuzhige\",\"CHAR\":\"all\",\"COLOR\":3}," +
		"\"tuzhige2\":{\"label\":\"Passive tuzhige2\",\"CHAR\":\"all\",\"COLOR\":3}," +
		"\"wajie\":{\"label\":\"Passive wajie\",\"CHAR\":\"all\",\"COLOR\":1}," +
		"\"wajie2\":{\"label\":\"Passive wajie2\",\"CHAR\":\"all\",\"COLOR\":1}," +
		"\"wanqiang\":{\"label\":\"Passive wanqiang\",\"CHAR\":\"monk\"}," +
		"\"wanqiang2\":{\"label\":\"Passive wanqiang2\",\"CHAR\":\"monk\"}," +
		"\"weihe\":{\"label\":\"Passive weihe\",\"CHAR\":\"archer\"}," +
		"\"weiya\":{\"label\":\"Passive weiya\",\"CHAR\":\"monk\"}," +
		"\"weiya2\":{\"label\":\"Passive weiya2\",\"CHAR\":\"monk\"}," +
		"\"xianfazhiren\":{\"label\":\"Passive xianfazhiren\",\"CHAR\":\"archer\",\"COLOR\":2}," +
		"\"xianfazhiren2\":{\"label\":\"Passive xianfazhiren2\",\"CHAR\":\"archer\",\"COLOR\":2}," +
		"\"xianjingjiechu\":{\"label\":\"Passive xianjingjiechu\",\"CHAR\":\"archer\"}," +
		"\"xianjingjiechu2\":{\"label\":\"Passive xianjingjiechu2\",\"CHAR\":\"archer\"}," +
		"\"xietiao\":{\"label\":\"Passive xietiao\",\"CHAR\":\"monk\"}," +
		"\"xietiao2\":{\"label\":\"Passive xietiao2\",\"CHAR\":\"monk\"}," +
		"\"xinghongjianyu\":{\"label\":\"Passive xinghongjianyu\",\"CHAR\":\"archer\"}," +
		"\"xinghongjianyu2\":{\"label\":\"Passive xinghongjianyu2\",\"CHAR\":\"archer\"}," +
		"\"xueruodaji\":{\"label\":\"Passive xueruodaji\",\"CHAR\":\"archer\",\"COLOR\":1}," +
		"\"xueruodaji2\":{\"label\":\"Passive xueruodaji2\",\"CHAR\":\"archer\",\"COLOR\":1}," +
		"\"yemanshengzhang\":{\"label\":\"Passive yemanshengzhang\",\"CHAR\":\"mage\",\"COLOR\":3}," +
		"\"yemanshengzhang2\":{\"label\":\"Passive yemanshengzhang2\",\"CHAR\":\"mage\",\"COLOR\":3}," +
		"\"zhagen\":{\"label\":\"Passive zhagen\",\"CHAR\":\"mage\"}," +
		"\"zhengzhanzhe\":{\"label\":\"Passive zhengzhanzhe\",\"CHAR\":\"archer\",\"COLOR\":3}," +
		"\"zhengzhanzhe2\":{\"label\":\"Passive zhengzhanzhe2\",\"CHAR\":\"archer\",\"COLOR\":3}," +
		"\"zhigaonengliang\":{\"label\":\"Passive zhigaonengliang\",\"CHAR\":\"mage\",\"COLOR\":3}," +
		"\"zhuanzhu\":{\"label\":\"Passive zhuanzhu\",\"CHAR\":\"monk\"}," +
		"\"zhuanzhu2\":{\"label\":\"Passive zhuanzhu2\",\"CHAR\":\"monk\"}" +
		"}");
}
