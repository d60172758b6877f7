/*
 * Fills ZeroFormatter's static registries for DefaultResolver with specific formatter instances,
 * so that the project's message and data types are written and read through them whenever that
 * resolver is used. RegisterTypes makes 122 calls in a fixed sequence. The nested
 * ConfirmationRequest.ConformationState type gets its own formatter, a separate nullable formatter
 * and two equality comparers. Each of the 56 struct types after it gets one formatter instance,
 * registered for T and, wrapped in NullableStructFormatter, for T?, and six of them also get an
 * array formatter. Nothing is stored on the class, so the call must happen before these types are
 * serialized if these formatters are to be the ones used.
 */
namespace VolleyballChampionshipsMultiCommonTypes
{
    /// <summary>
    /// Has no fields, so every instance does exactly the same work. All effects of RegisterTypes
    /// land in static generic slots owned by ZeroFormatter, so it makes no difference which
    /// instance calls it or whether that instance is kept afterwards.
    /// </summary>
    public class ZeroFormatterTypesInitializer
    {
        /// <summary>
        /// Each Register call stores its argument in the static slot for the pair of
        /// DefaultResolver and the target type. A second call to this method therefore replaces
        /// every instance with a fresh one rather than adding duplicates. These registrations apply
        /// only under DefaultResolver: a resolver passed as a different type argument reads other
        /// slots and sees none of them. Nothing here catches exceptions, so if a constructor or
        /// Register throws partway, the types above it stay registered and the ones below it do
        /// not.
        /// </summary>
        public void RegisterTypes()
        {
            // ConformationState is handled first and apart from the rest. It has a dedicated
            // formatter class instead of the shared local-variable pattern used below, and it is
            // the only type in this method that also receives equality comparers.
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ConfirmationRequest.ConformationState>.Register(new ConfirmationRequest_ConformationStateFormatter<ZeroFormatter.Formatters.DefaultResolver>());
            // This comparer registration and the nullable one after it are the only comparers set
            // up in this method. The 56 struct types below are given formatters only, so any
            // equality ZeroFormatter needs for them is not configured here.
            ZeroFormatter.Comparers.ZeroFormatterEqualityComparer<ConfirmationRequest.ConformationState>.Register(new ConfirmationRequest_ConformationStateEqualityComparer());
            // The nullable form uses its own formatter class rather than a NullableStructFormatter
            // wrapped around the instance above. The plain and nullable formatters for
            // ConformationState are therefore two independent objects, and a change to one does
            // not carry over to the other.
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ConfirmationRequest.ConformationState?>.Register(new NullableConfirmationRequest_ConformationStateFormatter<ZeroFormatter.Formatters.DefaultResolver>());
            // Pairs the nullable ConformationState type with the library's generic
            // NullableEqualityComparer, built for the underlying type. It is registered right
            // after the plain comparer for the same type, completing four registrations for
            // ConformationState before any struct formatter is built.
            ZeroFormatter.Comparers.ZeroFormatterEqualityComparer<ConfirmationRequest.ConformationState?>.Register(new ZeroFormatter.Comparers.NullableEqualityComparer<ConfirmationRequest.ConformationState>());
            // From here on every struct type follows one pattern. The formatter is built once into
            // a local, that instance is registered for T, and the same instance is handed to
            // NullableStructFormatter for T?. Each local is used only in its own two registrations
            // and never reused later. Registering T? compiles only because each of these types is
            // a value type.
            var __NetworkEntityFormatter = new NetworkEntityFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, NetworkEntity>.Register(__NetworkEntityFormatter);
            // NullableStructFormatter handles the missing-value case itself and passes present
            // values to the NetworkEntity formatter built just above. A NetworkEntity and a
            // NetworkEntity? holding a value therefore share one formatter for the value part, and
            // changing that formatter changes both.
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, NetworkEntity?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, NetworkEntity>(__NetworkEntityFormatter));
            // RegisterArray sets up the formatter for NetworkEntity[] under DefaultResolver and
            // takes no instance argument. Six types get this call: NetworkEntity,
            // MatchPlayerEntity, SerializableVector3, SerializableVector2,
            // MoveContenderToPositionRequest and NetworkRequest. In each of those six cases it
            // follows that type's own T and T? registrations. An array of any of the other 50
            // types receives no registration from this method.
            ZeroFormatter.Formatters.Formatter.RegisterArray<ZeroFormatter.Formatters.DefaultResolver, NetworkEntity>();
            // MatchPlayerEntity repeats the NetworkEntity steps in full, including the array
            // registration at the end of its block. It is the second of the six types that end
            // with RegisterArray.
            var __MatchPlayerEntityFormatter = new MatchPlayerEntityFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MatchPlayerEntity>.Register(__MatchPlayerEntityFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MatchPlayerEntity?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, MatchPlayerEntity>(__MatchPlayerEntityFormatter));
            // After this call, MatchPlayerEntity, MatchPlayerEntity? and MatchPlayerEntity[] all
            // have registrations under DefaultResolver.
            ZeroFormatter.Formatters.Formatter.RegisterArray<ZeroFormatter.Formatters.DefaultResolver, MatchPlayerEntity>();
            // MatchEntity gets formatters for MatchEntity and MatchEntity? only. Unlike the two
            // entity types registered before it, no array formatter is set up here, so
            // MatchEntity[] is left to whatever ZeroFormatter does without one.
            var __MatchEntityFormatter = new MatchEntityFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MatchEntity>.Register(__MatchEntityFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MatchEntity?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, MatchEntity>(__MatchEntityFormatter));
            // AcceptTeamPointsRequest is the first of the request types. Like 44 of the other
            // request types, it is registered as plain and nullable only, with no array form.
            // MoveContenderToPositionRequest and NetworkRequest are the only request types that
            // get one.
            var __AcceptTeamPointsRequestFormatter = new AcceptTeamPointsRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, AcceptTeamPointsRequest>.Register(__AcceptTeamPointsRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, AcceptTeamPointsRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, AcceptTeamPointsRequest>(__AcceptTeamPointsRequestFormatter));
            // SerializableVector3 is the third type with an array formatter. Its three
            // registrations sit together here, while the other vector types are spread through the
            // method.
            var __SerializableVector3Formatter = new SerializableVector3Formatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector3>.Register(__SerializableVector3Formatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector3?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector3>(__SerializableVector3Formatter));
            // Registers SerializableVector3[] after SerializableVector3 and SerializableVector3?
            // are already set up under DefaultResolver. This matches the order used for every
            // array registration in this method.
            ZeroFormatter.Formatters.Formatter.RegisterArray<ZeroFormatter.Formatters.DefaultResolver, SerializableVector3>();
            // SerializableVector2Int gets no array formatter, unlike SerializableVector3 above and
            // SerializableVector2 further down. SerializableVector2Int[] is therefore not covered
            // by this method.
            var __SerializableVector2IntFormatter = new SerializableVector2IntFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector2Int>.Register(__SerializableVector2IntFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector2Int?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector2Int>(__SerializableVector2IntFormatter));
            // ContenderTouchBallInfoData is registered in the same plain-plus-nullable way as the
            // request types around it, and it has no array form.
            var __ContenderTouchBallInfoDataFormatter = new ContenderTouchBallInfoDataFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ContenderTouchBallInfoData>.Register(__ContenderTouchBallInfoDataFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ContenderTouchBallInfoData?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ContenderTouchBallInfoData>(__ContenderTouchBallInfoDataFormatter));
            // The four Action…ForceRequest types that follow each get a formatter for T and one
            // for T?, and nothing more. Adding another message type of this kind means adding the
            // same pair of registrations with a new local, and optionally a RegisterArray call if
            // arrays of it are serialized.
            var __ActionPassDownForceRequestFormatter = new ActionPassDownForceRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ActionPassDownForceRequest>.Register(__ActionPassDownForceRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ActionPassDownForceRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ActionPassDownForceRequest>(__ActionPassDownForceRequestFormatter));
            var __ActionPassForceRequestFormatter = new ActionPassForceRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ActionPassForceRequest>.Register(__ActionPassForceRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ActionPassForceRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ActionPassForceRequest>(__ActionPassForceRequestFormatter));
            var __ActionStrikeForceRequestFormatter = new ActionStrikeForceRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ActionStrikeForceRequest>.Register(__ActionStrikeForceRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ActionStrikeForceRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ActionStrikeForceRequest>(__ActionStrikeForceRequestFormatter));
            var __ActionStrikeUpForceRequestFormatter = new ActionStrikeUpForceRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ActionStrikeUpForceRequest>.Register(__ActionStrikeUpForceRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ActionStrikeUpForceRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ActionStrikeUpForceRequest>(__ActionStrikeUpForceRequestFormatter));
            // If the nullable registration of a type like AddForceRequest were dropped,
            // AddForceRequest? would no longer use the shared instance built here. The plain
            // formatter for AddForceRequest would still be registered.
            var __AddForceRequestFormatter = new AddForceRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, AddForceRequest>.Register(__AddForceRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, AddForceRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, AddForceRequest>(__AddForceRequestFormatter));
            // SerializableVector4 is registered among the request types rather than next to the
            // other vector types. The vector types are not grouped, so SerializableVector3 sits
            // above and SerializableVector2 further below.
            var __SerializableVector4Formatter = new SerializableVector4Formatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector4>.Register(__SerializableVector4Formatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector4?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector4>(__SerializableVector4Formatter));
            // SerializableRigidBody follows the plain-plus-nullable pattern with no array
            // registration.
            var __SerializableRigidBodyFormatter = new SerializableRigidBodyFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SerializableRigidBody>.Register(__SerializableRigidBodyFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SerializableRigidBody?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, SerializableRigidBody>(__SerializableRigidBodyFormatter));
            // From BallPhysicsStateRequest onward, the request types are registered roughly in
            // alphabetical order up to TouchUserInfoRequest. This ordering has no effect on what
            // each registration does, since every call writes a different type's slot.
            var __BallPhysicsStateRequestFormatter = new BallPhysicsStateRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, BallPhysicsStateRequest>.Register(__BallPhysicsStateRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, BallPhysicsStateRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, BallPhysicsStateRequest>(__BallPhysicsStateRequestFormatter));
            var __BallTouchedNetPreviousRequestFormatter = new BallTouchedNetPreviousRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, BallTouchedNetPreviousRequest>.Register(__BallTouchedNetPreviousRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, BallTouchedNetPreviousRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, BallTouchedNetPreviousRequest>(__BallTouchedNetPreviousRequestFormatter));
            // ChallengeJudgeDecisionRequest uses the standard pair of registrations. Its nullable
            // form wraps the very instance registered for the plain type.
            var __ChallengeJudgeDecisionRequestFormatter = new ChallengeJudgeDecisionRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ChallengeJudgeDecisionRequest>.Register(__ChallengeJudgeDecisionRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ChallengeJudgeDecisionRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ChallengeJudgeDecisionRequest>(__ChallengeJudgeDecisionRequestFormatter));
            // ConfirmationRequest is the struct that ConformationState is nested in. The
            // formatters and comparers for that nested type were all registered at the top of the
            // method, before this formatter is constructed.
            var __ConfirmationRequestFormatter = new ConfirmationRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ConfirmationRequest>.Register(__ConfirmationRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ConfirmationRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ConfirmationRequest>(__ConfirmationRequestFormatter));
            // ContenderOnPositionRequest, ContenderPositionLerpRequest and
            // ContenderTouchBallRequest each get their own formatter instance. None of the three
            // shares an instance with another type.
            var __ContenderOnPositionRequestFormatter = new ContenderOnPositionRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ContenderOnPositionRequest>.Register(__ContenderOnPositionRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ContenderOnPositionRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ContenderOnPositionRequest>(__ContenderOnPositionRequestFormatter));
            var __ContenderPositionLerpRequestFormatter = new ContenderPositionLerpRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ContenderPositionLerpRequest>.Register(__ContenderPositionLerpRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ContenderPositionLerpRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ContenderPositionLerpRequest>(__ContenderPositionLerpRequestFormatter));
            var __ContenderTouchBallRequestFormatter = new ContenderTouchBallRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ContenderTouchBallRequest>.Register(__ContenderTouchBallRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ContenderTouchBallRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ContenderTouchBallRequest>(__ContenderTouchBallRequestFormatter));
            // DisconnectionRequest is registered mid-method, like every other type here. If an
            // exception occurred above this point, DisconnectionRequest would stay unregistered
            // under DefaultResolver.
            var __DisconnectionRequestFormatter = new DisconnectionRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, DisconnectionRequest>.Register(__DisconnectionRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, DisconnectionRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, DisconnectionRequest>(__DisconnectionRequestFormatter));
            var __DoChangesRequestFormatter = new DoChangesRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, DoChangesRequest>.Register(__DoChangesRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, DoChangesRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, DoChangesRequest>(__DoChangesRequestFormatter));
            // DoubleVectorTouchRequest uses the same pattern. Its nullable registration depends on
            // the local built just above, so the three lines of each block must stay together and
            // in this order: the local has to exist before it can be wrapped.
            var __DoubleVectorTouchRequestFormatter = new DoubleVectorTouchRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, DoubleVectorTouchRequest>.Register(__DoubleVectorTouchRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, DoubleVectorTouchRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, DoubleVectorTouchRequest>(__DoubleVectorTouchRequestFormatter));
            var __GameSceneLoadedRequestFormatter = new GameSceneLoadedRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, GameSceneLoadedRequest>.Register(__GameSceneLoadedRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, GameSceneLoadedRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, GameSceneLoadedRequest>(__GameSceneLoadedRequestFormatter));
            var __GameServingOnPositionsRequestFormatter = new GameServingOnPositionsRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, GameServingOnPositionsRequest>.Register(__GameServingOnPositionsRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, GameServingOnPositionsRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, GameServingOnPositionsRequest>(__GameServingOnPositionsRequestFormatter));
            var __GameServingPreparePositionsRequestFormatter = new GameServingPreparePositionsRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, GameServingPreparePositionsRequest>.Register(__GameServingPreparePositionsRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, GameServingPreparePositionsRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, GameServingPreparePositionsRequest>(__GameServingPreparePositionsRequestFormatter));
            var __IncrementPositionAndChangePositionRequestFormatter = new IncrementPositionAndChangePositionRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, IncrementPositionAndChangePositionRequest>.Register(__IncrementPositionAndChangePositionRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, IncrementPositionAndChangePositionRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, IncrementPositionAndChangePositionRequest>(__IncrementPositionAndChangePositionRequestFormatter));
            // LatencyCheckerRequest and LatencyInfoRequest are two distinct types with two
            // distinct formatter instances. Neither has an array formatter.
            var __LatencyCheckerRequestFormatter = new LatencyCheckerRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, LatencyCheckerRequest>.Register(__LatencyCheckerRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, LatencyCheckerRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, LatencyCheckerRequest>(__LatencyCheckerRequestFormatter));
            var __LatencyInfoRequestFormatter = new LatencyInfoRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, LatencyInfoRequest>.Register(__LatencyInfoRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, LatencyInfoRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, LatencyInfoRequest>(__LatencyInfoRequestFormatter));
            // MatchChangeReadyStatusRequest uses the standard plain and nullable pair of
            // registrations.
            var __MatchChangeReadyStatusRequestFormatter = new MatchChangeReadyStatusRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MatchChangeReadyStatusRequest>.Register(__MatchChangeReadyStatusRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MatchChangeReadyStatusRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, MatchChangeReadyStatusRequest>(__MatchChangeReadyStatusRequestFormatter));
            // SerializableVector2 is the fourth type with an array formatter. Its block has four
            // lines rather than three because RegisterArray follows the nullable registration.
            var __SerializableVector2Formatter = new SerializableVector2Formatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector2>.Register(__SerializableVector2Formatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector2?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, SerializableVector2>(__SerializableVector2Formatter));
            // Registers SerializableVector2[] under DefaultResolver. Of the four vector types,
            // only SerializableVector3 and SerializableVector2 get array formatters;
            // SerializableVector2Int and SerializableVector4 do not.
            ZeroFormatter.Formatters.Formatter.RegisterArray<ZeroFormatter.Formatters.DefaultResolver, SerializableVector2>();
            // MouseTouchRequest uses the plain and nullable pair only.
            var __MouseTouchRequestFormatter = new MouseTouchRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MouseTouchRequest>.Register(__MouseTouchRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MouseTouchRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, MouseTouchRequest>(__MouseTouchRequestFormatter));
            // MoveContenderToPositionRequest is the fifth type with an array formatter, and the
            // first request type to get one.
            var __MoveContenderToPositionRequestFormatter = new MoveContenderToPositionRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MoveContenderToPositionRequest>.Register(__MoveContenderToPositionRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MoveContenderToPositionRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, MoveContenderToPositionRequest>(__MoveContenderToPositionRequestFormatter));
            // MoveContenderToPositionRequest[] is registered here. Apart from NetworkRequest at
            // the end, this is the only request type whose array form is covered by this method.
            ZeroFormatter.Formatters.Formatter.RegisterArray<ZeroFormatter.Formatters.DefaultResolver, MoveContenderToPositionRequest>();
            // NetForceRequest returns to the plain-plus-nullable pattern with no array form.
            var __NetForceRequestFormatter = new NetForceRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, NetForceRequest>.Register(__NetForceRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, NetForceRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, NetForceRequest>(__NetForceRequestFormatter));
            // PauseRequest, PauseReadyConfirmationRequest and PauseStartStopRequest follow as
            // three separate blocks. Each registers its own instance twice, once for T and once
            // wrapped for T?.
            var __PauseRequestFormatter = new PauseRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, PauseRequest>.Register(__PauseRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, PauseRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, PauseRequest>(__PauseRequestFormatter));
            var __PauseReadyConfirmationRequestFormatter = new PauseReadyConfirmationRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, PauseReadyConfirmationRequest>.Register(__PauseReadyConfirmationRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, PauseReadyConfirmationRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, PauseReadyConfirmationRequest>(__PauseReadyConfirmationRequestFormatter));
            var __PauseStartStopRequestFormatter = new PauseStartStopRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, PauseStartStopRequest>.Register(__PauseStartStopRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, PauseStartStopRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, PauseStartStopRequest>(__PauseStartStopRequestFormatter));
            var __PrepareForStrikeOnPositionRequestFormatter = new PrepareForStrikeOnPositionRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, PrepareForStrikeOnPositionRequest>.Register(__PrepareForStrikeOnPositionRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, PrepareForStrikeOnPositionRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, PrepareForStrikeOnPositionRequest>(__PrepareForStrikeOnPositionRequestFormatter));
            // ServeForceRequest uses the standard pair of registrations.
            var __ServeForceRequestFormatter = new ServeForceRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ServeForceRequest>.Register(__ServeForceRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ServeForceRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ServeForceRequest>(__ServeForceRequestFormatter));
            // SetGameStateRequest, SetServeTeamRequest and SetServingContenderRequest are each
            // registered with the plain and nullable pair only.
            var __SetGameStateRequestFormatter = new SetGameStateRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SetGameStateRequest>.Register(__SetGameStateRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SetGameStateRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, SetGameStateRequest>(__SetGameStateRequestFormatter));
            var __SetServeTeamRequestFormatter = new SetServeTeamRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SetServeTeamRequest>.Register(__SetServeTeamRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SetServeTeamRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, SetServeTeamRequest>(__SetServeTeamRequestFormatter));
            var __SetServingContenderRequestFormatter = new SetServingContenderRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SetServingContenderRequest>.Register(__SetServingContenderRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, SetServingContenderRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, SetServingContenderRequest>(__SetServingContenderRequestFormatter));
            // TakeChallengeRequest uses the same pattern; removing its nullable line would leave
            // TakeChallengeRequest? without a formatter from this method.
            var __TakeChallengeRequestFormatter = new TakeChallengeRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TakeChallengeRequest>.Register(__TakeChallengeRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TakeChallengeRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, TakeChallengeRequest>(__TakeChallengeRequestFormatter));
            // TeamPlayBlockControllerTouchRequest uses the standard plain and nullable pair.
            var __TeamPlayBlockControllerTouchRequestFormatter = new TeamPlayBlockControllerTouchRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TeamPlayBlockControllerTouchRequest>.Register(__TeamPlayBlockControllerTouchRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TeamPlayBlockControllerTouchRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, TeamPlayBlockControllerTouchRequest>(__TeamPlayBlockControllerTouchRequestFormatter));
            var __TeamScoredSetRequestFormatter = new TeamScoredSetRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TeamScoredSetRequest>.Register(__TeamScoredSetRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TeamScoredSetRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, TeamScoredSetRequest>(__TeamScoredSetRequestFormatter));
            // TouchData is registered right before TouchBeganRequest and TouchUserInfoRequest.
            // Like them, it gets no array form, so TouchData[] is not registered by this method.
            var __TouchDataFormatter = new TouchDataFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TouchData>.Register(__TouchDataFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TouchData?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, TouchData>(__TouchDataFormatter));
            var __TouchBeganRequestFormatter = new TouchBeganRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TouchBeganRequest>.Register(__TouchBeganRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TouchBeganRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, TouchBeganRequest>(__TouchBeganRequestFormatter));
            var __TouchUserInfoRequestFormatter = new TouchUserInfoRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TouchUserInfoRequest>.Register(__TouchUserInfoRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, TouchUserInfoRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, TouchUserInfoRequest>(__TouchUserInfoRequestFormatter));
            // The connection and match-lifecycle request types from here to
            // PlayerLeaveMatchRequest use the same two-registration pattern. None of them has an
            // array form.
            var __ContendersInitiatedRequestFormatter = new ContendersInitiatedRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ContendersInitiatedRequest>.Register(__ContendersInitiatedRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, ContendersInitiatedRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, ContendersInitiatedRequest>(__ContendersInitiatedRequestFormatter));
            var __InitiateUdpConnectionRequestFormatter = new InitiateUdpConnectionRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, InitiateUdpConnectionRequest>.Register(__InitiateUdpConnectionRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, InitiateUdpConnectionRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, InitiateUdpConnectionRequest>(__InitiateUdpConnectionRequestFormatter));
            // BothPlayersInitiatedRequest uses the standard plain and nullable pair.
            var __BothPlayersInitiatedRequestFormatter = new BothPlayersInitiatedRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, BothPlayersInitiatedRequest>.Register(__BothPlayersInitiatedRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, BothPlayersInitiatedRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, BothPlayersInitiatedRequest>(__BothPlayersInitiatedRequestFormatter));
            var __MatchIsFullRequestFormatter = new MatchIsFullRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MatchIsFullRequest>.Register(__MatchIsFullRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MatchIsFullRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, MatchIsFullRequest>(__MatchIsFullRequestFormatter));
            // MatchStartingRequest uses the standard plain and nullable pair.
            var __MatchStartingRequestFormatter = new MatchStartingRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MatchStartingRequest>.Register(__MatchStartingRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, MatchStartingRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, MatchStartingRequest>(__MatchStartingRequestFormatter));
            var __PlayerLeaveMatchRequestFormatter = new PlayerLeaveMatchRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, PlayerLeaveMatchRequest>.Register(__PlayerLeaveMatchRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, PlayerLeaveMatchRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, PlayerLeaveMatchRequest>(__PlayerLeaveMatchRequestFormatter));
            // NetworkRequest is registered last and is the sixth type with an array formatter.
            // NetworkRequest, NetworkRequest? and NetworkRequest[] therefore all have
            // registrations under DefaultResolver once this method returns.
            var __NetworkRequestFormatter = new NetworkRequestFormatter<ZeroFormatter.Formatters.DefaultResolver>();
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, NetworkRequest>.Register(__NetworkRequestFormatter);
            ZeroFormatter.Formatters.Formatter<ZeroFormatter.Formatters.DefaultResolver, NetworkRequest?>.Register(new global::ZeroFormatter.Formatters.NullableStructFormatter<ZeroFormatter.Formatters.DefaultResolver, NetworkRequest>(__NetworkRequestFormatter));
            // This is the last of 120 formatter registrations: two for ConformationState, 112 for
            // the 56 struct types (56 × 2), and six for arrays. Adding the two comparer
            // registrations at the top gives 122 calls in total.
            ZeroFormatter.Formatters.Formatter.RegisterArray<ZeroFormatter.Formatters.DefaultResolver, NetworkRequest>();
        }
    }
}
