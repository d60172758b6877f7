/*
 * Defines the payload structs for requests. Each struct is serialized by ZeroFormatter, with Index
 * attributes fixing member order, and carries a REQUEST_IDENTIFIER constant that is not part of
 * its serialized data. No two structs here share an identifier value. Most identifiers are bytes,
 * but DoubleVectorTouchRequest, MatchChangeReadyStatusRequest and MouseTouchRequest declare theirs
 * as int. Many structs have two constructors: one sets PlayerNetworkId to -1 and the other takes
 * it explicitly. The structs only hold data; nothing here sends, receives or checks them.
 */
using UnityEngine;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    /// <summary>
    /// Holds two plain ints, ScoredPointTeamId and PointPurpose, with no range checks. Any int,
    /// negatives included, is stored as given.
    /// </summary>
    [ZeroFormattable]
    public struct AcceptTeamPointsRequest
    {
        /// <summary>
        /// As a const, the identifier is copied into every caller at compile time and is not
        /// serialized. Changing it therefore means rebuilding every assembly that reads it.
        /// </summary>
        public const byte REQUEST_IDENTIFIER = 21;
        /// <summary>
        /// Index numbers fix each member's slot in the binary layout. Writers and readers must
        /// agree on them, so renumbering or reusing an index breaks data written with the old
        /// layout.
        /// </summary>
        [Index(0)]
        public int ScoredPointTeamId;
        [Index(1)]
        public int PointPurpose;

        public AcceptTeamPointsRequest(int scoredPointTeamId, int pointPurpose)
        {
            ScoredPointTeamId = scoredPointTeamId;
            PointPurpose = pointPurpose;
        }
    }

    /// <summary>
    /// Shares its six-member layout with ActionPassForceRequest, ActionStrikeForceRequest,
    /// ActionStrikeUpForceRequest, ContenderTouchBallRequest and ServeForceRequest. Only the type
    /// and the identifier tell them apart.
    /// </summary>
    [ZeroFormattable]
    public struct ActionPassDownForceRequest
    {
        public const byte REQUEST_IDENTIFIER = 23;
        [Index (0)]
        public SerializableVector3 Force;
        
        [Index (1)]
        public SerializableVector3 BallPosition;
        
        [Index (2)]
        public float TimeToGetToPosition;
        
        [Index (3)]
        public int PlayerNetworkId;
        
        [Index (4)]
        public ContenderTouchBallInfoData TouchData;
        
        [Index(5)]
        public SerializableVector2Int TeamContenderIds;

        /// <summary>
        /// Short form: PlayerNetworkId is stored as -1 instead of being taken as an argument. The
        /// serialized id is therefore -1 unless the longer overload is used.
        /// </summary>
        public ActionPassDownForceRequest(SerializableVector3 force, SerializableVector3 ballPosition,
            float timeToGetToPosition, ContenderTouchBallInfoData touchData, SerializableVector2Int teamContenderIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = -1;
            TouchData = touchData;
            TeamContenderIds = teamContenderIds;
        }
        
        /// <summary>
        /// Full form: parameters follow Index order 0 to 5, keeping construction aligned with the
        /// serialized layout.
        /// </summary>
        public ActionPassDownForceRequest(SerializableVector3 force, SerializableVector3 ballPosition,
            float timeToGetToPosition, int playerNetworkId, ContenderTouchBallInfoData contenderTouchBallInfoData,
            SerializableVector2Int teamContenderIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = playerNetworkId;
            TouchData = contenderTouchBallInfoData;
            TeamContenderIds = teamContenderIds;
        }
    }

    /// <summary>
    /// Same layout and constructor pair as ActionPassDownForceRequest, under identifier 24.
    /// </summary>
    [ZeroFormattable]
    public struct ActionPassForceRequest
    {
        public const byte REQUEST_IDENTIFIER = 24;
        [Index (0)]
        public SerializableVector3 Force;
        
        [Index (1)]
        public SerializableVector3 BallPosition;
        
        [Index (2)]
        public float TimeToGetToPosition;
        
        [Index (3)]
        public int PlayerNetworkId;
        
        [Index (4)]
        public ContenderTouchBallInfoData TouchData;
        
        [Index(5)]
        public SerializableVector2Int TeamContenderIds;

        /// <summary>
        /// Sets PlayerNetworkId to -1, like the other short overloads here.
        /// </summary>
        public ActionPassForceRequest(SerializableVector3 force, SerializableVector3 ballPosition, float timeToGetToPosition, ContenderTouchBallInfoData touchData, SerializableVector2Int teamContenderIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = -1;
            TouchData = touchData;
            TeamContenderIds = teamContenderIds;
        }
        
        /// <summary>
        /// The teamContendersIds parameter fills TeamContenderIds. Argument order matches Index
        /// order.
        /// </summary>
        public ActionPassForceRequest(SerializableVector3 force, SerializableVector3 ballPosition, 
            float timeToGetToPosition, int playerNetworkId, ContenderTouchBallInfoData touchData,
            SerializableVector2Int teamContendersIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = playerNetworkId;
            TouchData = touchData;
            TeamContenderIds = teamContendersIds;
        }
    }

    /// <summary>
    /// Same six members as the other action requests, tagged 25.
    /// </summary>
    [ZeroFormattable]
    public struct ActionStrikeForceRequest
    {
        public const byte REQUEST_IDENTIFIER = 25;
        [Index (0)]
        public SerializableVector3 Force;
        
        [Index (1)]
        public SerializableVector3 BallPosition;
        
        [Index (2)]
        public float TimeToGetToPosition;
        
        [Index (3)]
        public int PlayerNetworkId;
        
        [Index (4)]
        public ContenderTouchBallInfoData TouchData;
        
        [Index(5)]
        public SerializableVector2Int TeamContenderIds;

        public ActionStrikeForceRequest(SerializableVector3 force, SerializableVector3 ballPosition,
            float timeToGetToPosition, ContenderTouchBallInfoData touchData,
            SerializableVector2Int teamContenderIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            // This overload always fixes PlayerNetworkId at -1.
            PlayerNetworkId = -1;
            TouchData = touchData;
            TeamContenderIds = teamContenderIds;
        }

        public ActionStrikeForceRequest(SerializableVector3 force, SerializableVector3 ballPosition,
            float timeToGetToPosition, int playerNetworkId, ContenderTouchBallInfoData touchData,
            SerializableVector2Int teamContenderIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = playerNetworkId;
            TouchData = touchData;
            TeamContenderIds = teamContenderIds;
        }
    }

    /// <summary>
    /// Identical in layout to ActionStrikeForceRequest; identifier 26 is what sets it apart.
    /// </summary>
    [ZeroFormattable]
    public struct ActionStrikeUpForceRequest
    {
        public const byte REQUEST_IDENTIFIER = 26;
        [Index (0)]
        public SerializableVector3 Force;
        
        [Index (1)]
        public SerializableVector3 BallPosition;
        
        [Index (2)]
        public float TimeToGetToPosition;
        
        [Index (3)]
        public int PlayerNetworkId;
        
        [Index (4)]
        public ContenderTouchBallInfoData TouchData;
        
        [Index(5)]
        public SerializableVector2Int TeamContenderIds;

        public ActionStrikeUpForceRequest(SerializableVector3 force, SerializableVector3 ballPosition,
            float timeToGetToPosition, ContenderTouchBallInfoData touchData,
            SerializableVector2Int teamContenderIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = -1;
            TouchData = touchData;
            TeamContenderIds = teamContenderIds;
        }

        public ActionStrikeUpForceRequest(SerializableVector3 force, SerializableVector3 ballPosition,
            float timeToGetToPosition, int playerNetworkId, ContenderTouchBallInfoData touchData,
            SerializableVector2Int teamContenderIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = playerNetworkId;
            TouchData = touchData;
            TeamContenderIds = teamContenderIds;
        }
    }

    /// <summary>
    /// Four-member layout without touch data or contender ids, shared with
    /// BallTouchedNetPreviousRequest and NetForceRequest. Its slots 0 to 3 match the first four
    /// slots of the six-member action requests in type and order.
    /// </summary>
    [ZeroFormattable]
    public struct AddForceRequest
    {
        public const byte REQUEST_IDENTIFIER = 16;
        [Index (0)]
        public SerializableVector3 Force;
        
        [Index (1)]
        public SerializableVector3 BallPosition;
        
        [Index (2)]
        public float TimeToGetToPosition;
        
        [Index (3)]
        public int PlayerNetworkId;

        /// <summary>
        /// This overload sets PlayerNetworkId to -1; the other takes the id as its fourth argument.
        /// </summary>
        public AddForceRequest(SerializableVector3 force, SerializableVector3 ballPosition, float timeToGetToPosition)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = -1;
        }
        
        public AddForceRequest(SerializableVector3 force, SerializableVector3 ballPosition, float timeToGetToPosition, int playerNetworkId)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = playerNetworkId;
        }
    }

    /// <summary>
    /// Its serialized member is an auto-property rather than a field, as in ConfirmationRequest.
    /// The Index attribute places the property at slot 0.
    /// </summary>
    [ZeroFormattable]
    public struct BallPhysicsStateRequest
    {
        public const byte REQUEST_IDENTIFIER = 30;
        [Index(0)]
        public SerializableVector3 Position { get; set; }

        public BallPhysicsStateRequest(SerializableVector3 position)
        {
            Position = position;
        }
    }

    /// <summary>
    /// Same four members and constructor pair as AddForceRequest and NetForceRequest, under
    /// identifier 29.
    /// </summary>
    [ZeroFormattable]
    public struct BallTouchedNetPreviousRequest
    {
        public const byte REQUEST_IDENTIFIER = 29;
        
        [Index (0)]
        public SerializableVector3 Force;
        
        [Index (1)]
        public SerializableVector3 BallPosition;
        
        [Index (2)]
        public float TimeToGetToPosition;
        
        [Index (3)]
        public int PlayerNetworkId;

        public BallTouchedNetPreviousRequest(SerializableVector3 force, SerializableVector3 ballPosition, 
            float timeToGetToPosition)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = -1;
        }
        
        public BallTouchedNetPreviousRequest(SerializableVector3 force, SerializableVector3 ballPosition, 
            float timeToGetToPosition, int playerNetworkId)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = playerNetworkId;
        }
    }

    /// <summary>
    /// Both ints are stored exactly as passed. Nothing here limits JudgeDecisionPointType to a
    /// fixed set of values.
    /// </summary>
    [ZeroFormattable]
    public struct ChallengeJudgeDecisionRequest
    {
        public const byte REQUEST_IDENTIFIER = 41;
        [Index(0)]
        public int LastScoredTeamPointId;
        [Index(1)]
        public int JudgeDecisionPointType;

        public ChallengeJudgeDecisionRequest(int lastScoredTeamPointId,int judgeDecisionPointType)
        {
            LastScoredTeamPointId = lastScoredTeamPointId;
            JudgeDecisionPointType = judgeDecisionPointType;
        }
    }

    /// <summary>
    /// State decides which of the other members each constructor fills. Members a constructor does
    /// not fill are left as null strings, UdpPort and TeamId at -1, and ClientNetworkId at 0.
    /// </summary>
    [ZeroFormattable]
    public struct ConfirmationRequest
    {
        /// <summary>
        /// The enum is spelled ConformationState. Its four values, 0 to 3, are set explicitly, so
        /// reordering the members would not renumber them.
        /// </summary>
        public enum ConformationState
        {
            RequestConfirmation = 0x0,
            Confirmation = 0x01,
            ConfirmationAccepted = 0x02,
            ConfirmationFailed = 0x03,
        }

        public const byte REQUEST_IDENTIFIER = 0;

        [Index(0)]
        public ConformationState State { get; set; }
        [Index(1)] 
        public string AuthorizationToken { get; set; }
        [Index(2)] 
        public int UdpPort { get; set; }
        [Index(3)] 
        public int ClientNetworkId { get; set; }
        [Index(4)] 
        public int TeamId { get; set; }
        [Index(5)] 
        public string Nickname { get; set; }

        /// <summary>
        /// Accepts only RequestConfirmation and ConfirmationFailed, which yield identical members
        /// apart from State. Passing anything else throws; for example, new
        /// ConfirmationRequest(ConformationState.Confirmation) fails at construction.
        /// </summary>
        public ConfirmationRequest(ConformationState state)
        {
            // Members shared by both accepted states are set before the switch. On the throwing
            // path no partly built value reaches the caller.
            ClientNetworkId = 0;
            TeamId = -1;
            Nickname = null;
            switch (state)
            {
                case ConformationState.RequestConfirmation:
                    State = ConformationState.RequestConfirmation;
                    AuthorizationToken = null;
                    UdpPort = -1;
                    break;
                case ConformationState.ConfirmationFailed:
                    State = ConformationState.ConfirmationFailed;
                    AuthorizationToken = null;
                    UdpPort = -1;
                    break;
                // Catches Confirmation, ConfirmationAccepted and any int cast to the enum outside
                // its four named values.
                default:
                    throw new System.Exception(
                        "Invalid ConfirmationRequest creation. \nConstructor that takes only ConfirmationState as parameter can handle only RequestConfirmation and ConfirmationFailed.");
            }
        }

        /// <summary>
        /// Builds a Confirmation message carrying the token, team id and nickname. UdpPort stays -1
        /// and ClientNetworkId stays 0.
        /// </summary>
        public ConfirmationRequest(string authorizationToken,int teamId, string nickname)
        {
            ClientNetworkId = 0;
            State = ConformationState.Confirmation;
            AuthorizationToken = authorizationToken;
            UdpPort = -1;
            TeamId = teamId;
            Nickname = nickname;
        }

        /// <summary>
        /// Builds a ConfirmationAccepted message carrying the port and client id. The token and
        /// nickname are null and TeamId is -1.
        /// </summary>
        public ConfirmationRequest(int udpPort, int clientNetworkId)
        {
            State = ConformationState.ConfirmationAccepted;
            AuthorizationToken = null;
            UdpPort = udpPort;
            ClientNetworkId = clientNetworkId;
            TeamId = -1;
            Nickname = null;
        }

        /// <summary>
        /// Sets every member directly with no State check, so it can build combinations the other
        /// constructors refuse. Parameters follow Index order 0 to 5.
        /// </summary>
        public ConfirmationRequest(ConformationState conformationState,string authorizationToken, int udpPort,
            int clientNetworkId, int teamId, string nickname)
        {
            State = conformationState;
            AuthorizationToken = authorizationToken;
            UdpPort = udpPort;
            ClientNetworkId = clientNetworkId;
            TeamId = teamId;
            Nickname = nickname;
        }
    }

    /// <summary>
    /// TeamId and ContenderId are bytes, so only 0 to 255 fit. An int cast in an unchecked context
    /// wraps; for example, (byte)256 gives 0.
    /// </summary>
    [ZeroFormattable]
    public struct ContenderOnPositionRequest
    {
        public const byte REQUEST_IDENTIFIER = 31;
        
        [Index(0)]
        public byte TeamId;
        
        [Index(1)]
        public byte ContenderId;
        
        [Index(2)]
        public SerializableVector3 NewPosition;

        public ContenderOnPositionRequest(byte teamId, byte contenderId, SerializableVector3 newPosition)
        {
            TeamId = teamId;
            ContenderId = contenderId;
            NewPosition = newPosition;
        }
    }

    /// <summary>
    /// Unlike ContenderOnPositionRequest, the team and contender ids here are ints, so values above
    /// 255 are kept unchanged.
    /// </summary>
    [ZeroFormattable]
    public struct ContenderPositionLerpRequest
    {
        public const byte REQUEST_IDENTIFIER = 37;
        
        [Index(0)]
        public int TeamId;
        
        [Index(1)]
        public int ContenderId;
        
        [Index(2)]
        public SerializableVector3 Position;

        public ContenderPositionLerpRequest(int teamId, int contenderId, SerializableVector3 position)
        {
            TeamId = teamId;
            ContenderId = contenderId;
            Position = position;
        }
    }

    /// <summary>
    /// Same six-member layout and constructor pair as the action force requests, under identifier
    /// 28.
    /// </summary>
    [ZeroFormattable]
    public struct ContenderTouchBallRequest
    {
        public const byte REQUEST_IDENTIFIER = 28;
        [Index (0)]
        public SerializableVector3 Force;
        
        [Index (1)]
        public SerializableVector3 BallPosition;
        
        [Index (2)]
        public float TimeToGetToPosition;
        
        [Index (3)]
        public int PlayerNetworkId;
        
        [Index (4)]
        public ContenderTouchBallInfoData TouchData;
        
        [Index(5)]
        public SerializableVector2Int TeamContenderIds;

        public ContenderTouchBallRequest(SerializableVector3 force, SerializableVector3 ballPosition, 
            float timeToGetToPosition, ContenderTouchBallInfoData touchData, SerializableVector2Int teamContenderIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = -1;
            TouchData = touchData;
            TeamContenderIds = teamContenderIds;
        }
        
        public ContenderTouchBallRequest(SerializableVector3 force, SerializableVector3 ballPosition, 
            float timeToGetToPosition,int playerNetworkId, ContenderTouchBallInfoData touchData,
            SerializableVector2Int teamContenderIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = playerNetworkId;
            TouchData = touchData;
            TeamContenderIds = teamContenderIds;
        }
    }

    /// <summary>
    /// Carries three positions: Begin, Break and End. Its identifier is an int const rather than a
    /// byte.
    /// </summary>
    [ZeroFormattable]
    public struct DoubleVectorTouchRequest
    {
        public const int REQUEST_IDENTIFIER = 6;

        [Index(0)]
        public SerializableVector3 Begin;
        [Index(1)]
        public SerializableVector3 Break;
        [Index(2)]
        public SerializableVector3 End;

        /// <summary>
        /// The parameter is named _break because break is a C# keyword; it fills the Break member.
        /// </summary>
        public DoubleVectorTouchRequest(SerializableVector3 begin, SerializableVector3 _break, SerializableVector3 end)
        {
            Begin = begin;
            Break = _break;
            End = end;
        }

        /// <summary>
        /// Takes UnityEngine Vector3 values and converts each with an explicit cast to
        /// SerializableVector3, so callers need not convert them first.
        /// </summary>
        public DoubleVectorTouchRequest(Vector3 begin, Vector3 _break, Vector3 end)
        {
            Begin = (SerializableVector3)begin;
            Break = (SerializableVector3)_break;
            End = (SerializableVector3)end;
        }
    }

    [ZeroFormattable]
    public struct GameSceneLoadedRequest
    {
        public const byte REQUEST_IDENTIFIER = 10;

        [Index(0)]
        public int TeamId;

        public GameSceneLoadedRequest(int teamId)
        {
            TeamId = teamId;
        }
    }

    /// <summary>
    /// TeamId is a get-only auto-property, so it can be assigned only in this constructor.
    /// </summary>
    [ZeroFormattable]
    public struct GameServingOnPositionsRequest
    {
        public const byte REQUEST_IDENTIFIER = 34;
        
        [Index(0)]
        public int TeamId { get; }

        public GameServingOnPositionsRequest(int teamId)
        {
            TeamId = teamId;
        }
    }

    /// <summary>
    /// IsTeamDown is serialized at slot 1. The one-argument constructor sets it to false.
    /// </summary>
    [ZeroFormattable]
    public struct GameServingPreparePositionsRequest
    {
        public const byte REQUEST_IDENTIFIER = 15;

        [Index(0)]
        public int TeamId;
        [Index(1)]
        public bool IsTeamDown;

        public GameServingPreparePositionsRequest(int teamId)
        {
            TeamId = teamId;
            IsTeamDown = false;
        }

        public GameServingPreparePositionsRequest(int teamId, bool isTeamDown)
        {
            TeamId = teamId;
            IsTeamDown = isTeamDown;
        }
    }

    /// <summary>
    /// TeamId receives the constructor's teamIndex argument; CurrentPositionIndex is stored as
    /// passed.
    /// </summary>
    [ZeroFormattable]
    public struct IncrementPositionAndChangePositionRequest
    {
        public const byte REQUEST_IDENTIFIER = 36;
        [Index(0)]
        public int TeamId;
        [Index(1)]
        public int CurrentPositionIndex;

        public IncrementPositionAndChangePositionRequest(int teamIndex, int currentPositionIndex)
        {
            TeamId = teamIndex;
            CurrentPositionIndex = currentPositionIndex;
        }
    }

    /// <summary>
    /// Its only member sits at Index 1, so slot 0 carries nothing in this layout. Adding a member
    /// at slot 0 would change the layout.
    /// </summary>
    [ZeroFormattable]
    public struct LatencyCheckerRequest
    {
        public const byte REQUEST_IDENTIFIER = 32;

        /// <summary>
        /// The type is written as System.DateTime because this file imports only UnityEngine and
        /// ZeroFormatter; System.Serializable and System.Exception are qualified the same way.
        /// </summary>
        [Index(1)]
        public System.DateTime DateTime;

        public LatencyCheckerRequest(System.DateTime dateTime)
        {
            DateTime = dateTime;
        }
    }

    /// <summary>
    /// Also carries System.Serializable, and declares its identifier as int.
    /// </summary>
    [ZeroFormattable]
    [System.Serializable]
    public struct MatchChangeReadyStatusRequest
    {
        public const int REQUEST_IDENTIFIER = 7;

        [Index(0)]
        public bool IsReady;
        [Index(1)]
        public int PlayerNetworkId;

        /// <summary>
        /// Sets PlayerNetworkId to -1; the two-argument overload supplies it.
        /// </summary>
        public MatchChangeReadyStatusRequest(bool isReady)
        {
            IsReady = isReady;
            PlayerNetworkId = - 1;
        }

        public MatchChangeReadyStatusRequest(bool isReady, int playerNetworkId)
        {
            IsReady = isReady;
            PlayerNetworkId = playerNetworkId;
        }
    }

    /// <summary>
    /// PlayerNetworkId sits at slot 1, between InputState and the two screen vectors. The short
    /// constructor sets it to -1.
    /// </summary>
    [ZeroFormattable]
    public struct MouseTouchRequest
    {
        public const int REQUEST_IDENTIFIER = 5;

        [Index(0)]
        public byte InputState;
        [Index(1)]
        public int PlayerNetworkId;
        [Index(2)]
        public SerializableVector2 MousePosition;
        [Index(3)]
        public SerializableVector2 PercentageScreenOffset;
        [Index(4)]
        public int TeamId;

        public MouseTouchRequest(byte inputState, SerializableVector2 mousePosition, SerializableVector2 percentageScreenOffset, int teamId)
        {
            InputState = inputState;
            MousePosition = mousePosition;
            PercentageScreenOffset = percentageScreenOffset;
            PlayerNetworkId = -1;
            TeamId = teamId;
        }

        /// <summary>
        /// Parameters follow Index order 0 to 4.
        /// </summary>
        public MouseTouchRequest(byte inputState, int playerNetworkId, SerializableVector2 mousePosition, SerializableVector2 percentageScreenOffset, int teamId)
        {
            InputState = inputState;
            MousePosition = mousePosition;
            PercentageScreenOffset = percentageScreenOffset;
            PlayerNetworkId = playerNetworkId;
            TeamId = teamId;
        }
    }

    /// <summary>
    /// TeamId and ContenderId are bytes, as in ContenderOnPositionRequest, so each is limited to 0
    /// to 255. MovementType is a bare byte with no named values here.
    /// </summary>
    [ZeroFormattable]
    public struct MoveContenderToPositionRequest
    {
        public const byte REQUEST_IDENTIFIER = 18;
        [Index (0)]
        public SerializableVector3 NewPosition;
        [Index (1)]
        public byte MovementType;
        [Index (2)]
        public bool ForceResetAnimation;
        [Index (3)]
        public bool LookAtNet;
        [Index (4)]
        public byte TeamId;
        [Index (5)]
        public byte ContenderId;

        /// <summary>
        /// Parameters follow Index order and no member is defaulted.
        /// </summary>
        public MoveContenderToPositionRequest(SerializableVector3 newPosition, byte movementType,
            bool forceResetAnimation, bool lookAtNet, byte teamId, byte contenderId)
        {
            NewPosition = newPosition;
            MovementType = movementType;
            ForceResetAnimation = forceResetAnimation;
            LookAtNet = lookAtNet;
            TeamId = teamId;
            ContenderId = contenderId;
        }
    }

    /// <summary>
    /// Four-member layout shared with AddForceRequest and BallTouchedNetPreviousRequest, under
    /// identifier 27.
    /// </summary>
    [ZeroFormattable]
    public struct NetForceRequest
    {
        public const byte REQUEST_IDENTIFIER = 27;
        
        [Index (0)]
        public SerializableVector3 Force;
        
        [Index (1)]
        public SerializableVector3 BallPosition;
        
        [Index (2)]
        public float TimeToGetToPosition;
        
        [Index (3)]
        public int PlayerNetworkId;

        public NetForceRequest(SerializableVector3 force, SerializableVector3 ballPosition, float timeToGetToPosition)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = -1;
        }
        
        public NetForceRequest(SerializableVector3 force, SerializableVector3 ballPosition, float timeToGetToPosition, int playerNetworkId)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = playerNetworkId;
        }
    }

    /// <summary>
    /// All three members come from the single constructor. Nothing here ties PauseId to
    /// SenderNetworkId.
    /// </summary>
    [ZeroFormattable]
    public struct PauseRequest
    {
        public const byte REQUEST_IDENTIFIER = 42;
        [Index(0)]
        public bool Active;
        [Index(1)]
        public int SenderNetworkId;
        [Index(2)]
        public int PauseId;

        public PauseRequest(bool active, int senderNetworkId, int pauseId)
        {
            Active = active;
            SenderNetworkId = senderNetworkId;
            PauseId = pauseId;
        }
    }

    /// <summary>
    /// Has only one constructor, so PlayerNetworkId must always be supplied, unlike the force
    /// requests that can set it to -1.
    /// </summary>
    [ZeroFormattable]
    public struct PrepareForStrikeOnPositionRequest
    {
        public const byte REQUEST_IDENTIFIER = 38;
        [Index(0)]
        public int PlayerNetworkId;
        [Index(1)]
        public SerializableVector2Int TeamContenderIds;
        [Index(2)]
        public SerializableVector3 Target;
        [Index(3)]
        public float TimeToTarget;
        [Index(4)]
        public bool Imitate;
        [Index(5)]
        public bool Swipe;

        public PrepareForStrikeOnPositionRequest(int playerNetworkId,
            SerializableVector2Int teamContenderIds, SerializableVector3 target, float timeToTarget,
            bool imitate, bool swipe)
        {
            PlayerNetworkId = playerNetworkId;
            TeamContenderIds = teamContenderIds;
            Target = target;
            TimeToTarget = timeToTarget;
            Imitate = imitate;
            Swipe = swipe;
        }
    }

    /// <summary>
    /// Same six-member layout and constructor pair as the action requests, tagged 17.
    /// </summary>
    [ZeroFormattable]
    public struct ServeForceRequest
    {
        public const byte REQUEST_IDENTIFIER = 17;
        [Index (0)]
        public SerializableVector3 Force;
        
        [Index (1)]
        public SerializableVector3 BallPosition;
        
        [Index (2)]
        public float TimeToGetToPosition;
        
        [Index (3)]
        public int PlayerNetworkId;
        
        [Index (4)]
        public ContenderTouchBallInfoData TouchData;
        
        [Index(5)]
        public SerializableVector2Int TeamContenderIds;

        public ServeForceRequest(SerializableVector3 force, SerializableVector3 ballPosition,
            float timeToGetToPosition, ContenderTouchBallInfoData touchData,
            SerializableVector2Int teamContenderIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = -1;
            TouchData = touchData;
            TeamContenderIds = teamContenderIds;
        }
        
        public ServeForceRequest(SerializableVector3 force, SerializableVector3 ballPosition,
            float timeToGetToPosition, int playerNetworkId, ContenderTouchBallInfoData touchData,
            SerializableVector2Int teamContenderIds)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            PlayerNetworkId = playerNetworkId;
            TouchData = touchData;
            TeamContenderIds = teamContenderIds;
        }
    }

    /// <summary>
    /// GameState is a plain int with no enum referenced, so any int is accepted.
    /// </summary>
    [ZeroFormattable]
    public struct SetGameStateRequest
    {
        public const byte REQUEST_IDENTIFIER = 14;

        [Index(0)]
        public int GameState;

        public SetGameStateRequest(int gameState)
        {
            GameState = gameState;
        }
    }

    [ZeroFormattable]
    public struct SetServeTeamRequest
    {
        public const byte REQUEST_IDENTIFIER = 13;

        [Index(0)]
        public int TeamId;

        public SetServeTeamRequest(int teamId)
        {
            TeamId = teamId;
        }
    }

    /// <summary>
    /// TeamId and ContenderId are ints here, unlike the byte ids of ContenderOnPositionRequest and
    /// MoveContenderToPositionRequest.
    /// </summary>
    [ZeroFormattable]
    public struct SetServingContenderRequest
    {
        public const byte REQUEST_IDENTIFIER = 35;
        [Index(0)]
        public int TeamId;
        [Index(1)]
        public int ContenderId;

        public SetServingContenderRequest(int teamId, int contenderId)
        {
            TeamId = teamId;
            ContenderId = contenderId;
        }
    }

    /// <summary>
    /// BlockType is an int with no enum here; the constructor stores it and TeamId without checks.
    /// </summary>
    [ZeroFormattable]
    public struct TeamPlayBlockControllerTouchRequest
    {
        public const byte REQUEST_IDENTIFIER = 11;

        [Index(0)]
        public int BlockType;
         
        [Index(1)]
        public int TeamId;

        public TeamPlayBlockControllerTouchRequest(int blockType, int teamId)
        {
            BlockType = blockType;
            TeamId = teamId;
        }
    }
}
