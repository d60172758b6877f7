/*
 * Wires the client's object graph into an Autofac ContainerBuilder. Load registers the core
 * services and then calls LoadClientModules, which adds the game rules and client services,
 * registers the network request handlers through LoadClientsRequestHandlers, and ends with the
 * view models through LoadClientViewModels. Each registration is a lambda that builds its
 * component from others resolved out of the context c. Nothing is constructed here: an instance
 * comes into being only when the built container is first asked for it. Services and handlers are
 * shared single instances, most view models are new on every resolve, and many components are also
 * keyed as object under their type's full name so they can be looked up by a string.
 */
namespace Core.DI
{
	using System;
	using System.Collections.Generic;
	using ClientNetworkLayer;
	using ClientNetworkLayer.Logic;
	using ClientNetworkLayer.Requests;
	using ClientNetworkLayer.Requests.Handlers;
	using ClientNetworkLayer.Types;
	using Coach;
	using BririTor;
	using Legacy.GameScene;
	using Legacy.TeamsAndContenders;
	using Legacy.TeamsAndContenders.Stats;
	using Resources.ResourcesManagement;
	using Saveable;
	using UI;
	using Achievements;
	using Autofac;
	using Ads;
	using UI.Controls;
	using UI.WaitingForSecondPlayer;
	using Multi;
	using UI.EveryDayPoints;
	using UI.MainMenu;
	using UI.MainMenu.LoadingSavedGames;
	using UI.MatchLength;
	using States;
	using UI.Popups;
	using Rules;
	using UI.SelectTeam;
	using Tournament;
	using UI.Academy;
	using VolleyballChampionshipsMultiWebServiceProvider;
	using UI.Experience;
	using UI.Difficulty;
	using UI.InGame;
	using UI.BeforeMatchSummary;
	using Core.InternalCommunication;

	/// <summary>
	/// Holds only static registration methods and keeps no state of its own. The caller supplies
	/// the builder and must build it into a container before any lambda below can run.
	/// </summary>
	public static class RegisterAssemblyModule
	{
		
		/// <summary>
		/// Entry point that fills the builder in one call, because it chains into LoadClientModules
		/// at its end. Calling it twice on the same builder registers every component again.
		/// Autofac then hands out the later registration for single resolves and both registrations
		/// for collection resolves.
		/// </summary>
		public static void Load(ContainerBuilder builder)
		{
			// This pattern is used throughout. As<T> lets constructors ask for the concrete type.
			// Keyed<object>(FullName) lets code that holds only the type name string call
			// ResolveKeyed<object> and get the same object. SingleInstance makes both routes
			// return one shared instance for the lifetime of the container.
			builder.Register(c => new PauseRequestHolder()).As<PauseRequestHolder>().Keyed<object>(typeof(PauseRequestHolder).FullName).SingleInstance();
			// One translator instance is handed to the contender-changes rule and to many of the
			// view models registered further down.
			builder.Register(c => new GameTranslator()).As<GameTranslator>().Keyed<object>(typeof(GameTranslator).FullName).SingleInstance();
			// The WebServiceProvider is built from a fixed flag, base address and requests timeout
			// (milliseconds), so every consumer resolved below shares this one endpoint; the setting
			// VOLLEYBALL_GAME_SERVER_URL, when set, points the base address at another server.
			builder.Register(c => new WebServiceProvider(false, Environment.GetEnvironmentVariable("VOLLEYBALL_GAME_SERVER_URL") ?? "http://www.game-server.example/", 8000)).As<WebServiceProvider>().Keyed<object>(typeof(WebServiceProvider).FullName).SingleInstance();

			// A singleton because handlers, rules, services and view models below all take it in
			// their constructors. Each of them receives this same object, so they share one queue.
			builder.Register(c => new CoreMainThreadActionsQueue()).As<CoreMainThreadActionsQueue>().Keyed<object>(typeof(CoreMainThreadActionsQueue).FullName).SingleInstance();
			
			// The WebServiceProvider is resolved inside the lambda, at first resolve rather than
			// at registration time. This is why the order of Register calls does not matter, and
			// it holds for every lambda in this class.
			builder.Register(c =>
			{
				var l_webServiceProvider = c.Resolve<WebServiceProvider>();

				return new SMFirebaseProvider(l_webServiceProvider);
			}).As<SMFirebaseProvider>().Keyed<object>(typeof(SMFirebaseProvider).FullName).SingleInstance();
			
			// Has no dependencies. Its only consumer here is BririTorProvider.
			builder.Register(c => new SMFacebookProvider()).As<SMFacebookProvider>().Keyed<object>(typeof(SMFacebookProvider).FullName).SingleInstance();
			
			// The one asset bundle manager is shared by the achievement sprite loader and the
			// team-slots view model.
			builder.Register(c => new AssetBundleManager()).As<AssetBundleManager>().Keyed<object>(typeof(AssetBundleManager).FullName)
			.SingleInstance();

			// Among the registrations here, only GameSaveManager takes this directly.
			builder.Register(c => new GameStateManager()).As<GameStateManager>().Keyed<object>(typeof(GameStateManager).FullName).SingleInstance();

			// Also exposed as IDisposable, so a resolve of IEnumerable<IDisposable> includes it
			// together with every other component exposed that way. As a disposable singleton it
			// is disposed when the container is disposed.
			builder.Register(c => new BallRegister()).As<BallRegister>().As<IDisposable>()
				.Keyed<object>(typeof(BallRegister).FullName).SingleInstance();

			// TournamentManager, GameSaveManager, GameRules, the waiting-for-player view model and
			// the team-selection view models all receive this one instance.
			builder.Register(c => new TeamsDataManager()).As<TeamsDataManager>().Keyed<object>(typeof(TeamsDataManager).FullName).SingleInstance();
			
			builder.Register(c =>
			{
				var l_teamsDataManager = c.Resolve<TeamsDataManager>();
				
				return new TournamentManager(l_teamsDataManager);
			}).As<TournamentManager>().Keyed<object>(typeof(TournamentManager).FullName).SingleInstance();
			
			// The first resolve here also builds TeamsDataManager and TournamentManager if they do
			// not exist yet. Each is still created only once.
			builder.Register(c =>
			{
				var l_teamsDataManager = c.Resolve<TeamsDataManager>();
				var l_gameStateManager = c.Resolve<GameStateManager>();
				var l_tournamentManager = c.Resolve<TournamentManager>();
				
				return new GameSaveManager(l_teamsDataManager, l_gameStateManager, l_tournamentManager);
			}).As<GameSaveManager>().Keyed<object>(typeof(GameSaveManager).FullName).SingleInstance();

			// Resolves GameRules, which is registered later in LoadClientModules. This works only
			// because the lambda runs after Build. It also means the first EffectsManager resolve
			// builds GameRules and any of its twelve dependencies that do not yet exist.
			builder.Register(c =>
			{
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				var l_gameRules = c.Resolve<GameRules>();
				
				return new EffectsManager(l_gameSaveManager, l_gameRules);
			}).As<EffectsManager>().Keyed<object>(typeof(EffectsManager).FullName).SingleInstance();

			// Has no dependencies. Nothing else in this class asks for it, so it is reached
			// through its type or its name key.
			builder.Register(c => new MatchStateData()).As<MatchStateData>().Keyed<object>(typeof(MatchStateData).FullName).SingleInstance();
			
			// Adds the client services, game rules, request handlers and view models to the same
			// builder.
			LoadClientModules(builder);
		}

		/// <summary>
		/// Registers, in order: the providers and stores, the rule singletons and GameRules, the
		/// request handlers, then the dispatch chain that consumes them, then more services, then
		/// the view models. Only the set of registrations present at Build time affects resolution,
		/// not this order.
		/// </summary>
		private static void LoadClientModules(ContainerBuilder builder)
		{
			// Depends on ClientCache, which is registered further down. This is fine because of
			// the lazy resolution described above.
			builder.Register(c =>
			{
				var l_firebaseProvider = c.Resolve<SMFirebaseProvider>();
				var l_facebookProvider = c.Resolve<SMFacebookProvider>();
				var l_clientCache = c.Resolve<ClientCache>();

				return new BririTorProvider(l_firebaseProvider, l_facebookProvider, l_clientCache);
			}).As<BririTorProvider>().Keyed<object>(typeof(BririTorProvider).FullName).SingleInstance();

			// One cache object is shared by several request handlers, GameRulesPoints and the
			// multiplayer view models.
			builder.Register(c => new MultiplayerMatchCache()).As<MultiplayerMatchCache>().Keyed<object>(typeof(MultiplayerMatchCache).FullName).SingleInstance();
			
			// Exposed both as the class and as IAdsKeyProvider, and keyed under both full names.
			// All four lookups return the same single instance.
			builder.Register(c => new AdsKeyProvider()).As<AdsKeyProvider>().As<IAdsKeyProvider>().Keyed<object>(typeof(IAdsKeyProvider).FullName).Keyed<object>(typeof(AdsKeyProvider).FullName).SingleInstance();
			
			// Asks for the interface rather than the class. Registering another IAdsKeyProvider
			// after this one would change what AdsManager receives without touching this lambda.
			builder.Register(c =>
			{
				var l_adsKeyProvider = c.Resolve<IAdsKeyProvider>();
				var l_mainThreadActionsQueue = c.Resolve<CoreMainThreadActionsQueue>();

				return new AdsManager(l_adsKeyProvider, l_mainThreadActionsQueue);
				
			}).As<AdsManager>().Keyed<object>(typeof(AdsManager).FullName).SingleInstance();
			
			// One outgoing queue is passed to rules, every request handler,
			// CoreNetworkClientWorker, StatisticsController and the waiting-for-player view model.
			builder.Register(c => new OutgoingClientRequestsQueue()).As<OutgoingClientRequestsQueue>().Keyed<object>(typeof(OutgoingClientRequestsQueue).FullName).SingleInstance();

			builder.Register(c => new StoreAssets()).As<StoreAssets>().Keyed<object>(typeof(StoreAssets).FullName).SingleInstance();
			
			builder.Register(c =>
			{
				var l_storeAssets = c.Resolve<StoreAssets>();
				
				return new InAppPurchaseManager(l_storeAssets);
			}).As<InAppPurchaseManager>().Keyed<object>(typeof(InAppPurchaseManager).FullName).SingleInstance();

			// The store singleton here is the same StoreAssets that InAppPurchaseManager and
			// AchievementsManager receive.
			builder.Register(c =>
			{
				var l_storeAssets = c.Resolve<StoreAssets>();
				var l_webServiceProvider = c.Resolve<WebServiceProvider>();
				var l_clientCache = c.Resolve<ClientCache>();
				var l_mainThread = c.Resolve<CoreMainThreadActionsQueue>();
				
				return new VirtualStoreAssets(l_storeAssets,l_webServiceProvider,l_clientCache, l_mainThread);
			}).As<VirtualStoreAssets>().Keyed<object>(typeof(VirtualStoreAssets).FullName).SingleInstance();
			
			// This is the only service in the class created anew on every resolve.
			// AchievementsManager is a singleton, so the loader it captures lives as long as the
			// container; only other resolves would get fresh loaders.
			builder.Register(c =>
			{
				var l_resourcesManager= c.Resolve<AssetBundleManager>();
				var l_mainThreadActionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				return new AchievementsSpritesLoader(l_resourcesManager, l_mainThreadActionsQueue);
				
			}).As<AchievementsSpritesLoader>().Keyed<object>(typeof(AchievementsSpritesLoader).FullName).InstancePerDependency();
			
			builder.Register(c =>
			{
				var l_achievementsSpritesLoader = c.Resolve<AchievementsSpritesLoader>();
				var l_storeAssets = c.Resolve<StoreAssets>();
				return new AchievementsManager(l_achievementsSpritesLoader, l_storeAssets);
				
			}).As<AchievementsManager>().Keyed<object>(typeof(AchievementsManager).FullName).SingleInstance();
			
			// Each game rule from here on is exposed as IGameRules and IDisposable besides its own
			// type. Among the registrations here, a single IGameRules resolve returns the last one
			// registered, GameRulesSet. IEnumerable<IGameRules> returns all eight in registration
			// order.
			builder.Register(c =>
			{
				var l_gameTranslator = c.Resolve<GameTranslator>();
				return new GameRulesContendersChanges(l_gameTranslator);
			}).As<GameRulesContendersChanges>().Keyed<object>(typeof(GameRulesContendersChanges).FullName).As<IDisposable>().As<IGameRules>().SingleInstance();	
			
			// Takes the two queues only. Its one consumer here is GameRules.
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_outgoingRequestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new GameRulesJudge(l_actionsQueue, l_outgoingRequestsQueue);
			}).As<GameRulesJudge>().Keyed<object>(typeof(GameRulesJudge).FullName).As<IDisposable>().As<IGameRules>().SingleInstance();	
			
			
			// Pulls in GameSaveManager and AchievementsManager, so resolving this rule builds both
			// singletons if needed.
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				var l_achievementsManager = c.Resolve<AchievementsManager>();
				return new GameRulesChallenge(l_actionsQueue, l_gameSaveManager,l_achievementsManager);
			}).As<GameRulesChallenge>().As<IDisposable>().As<IGameRules>().Keyed<object>(typeof(GameRulesChallenge).FullName).SingleInstance();
			
			// This is the only rule that receives the MultiplayerMatchCache.
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_cache = c.Resolve<MultiplayerMatchCache>();
				
				return new GameRulesPoints(l_actionsQueue, l_cache);
			}).As<GameRulesPoints>().As<IDisposable>().As<IGameRules>().Keyed<object>(typeof(GameRulesPoints).FullName).SingleInstance();

			
			// Takes only the outgoing queue, not the main-thread queue.
			builder.Register(c =>
			{
				var l_outgoingRequestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new GameRulesServing(l_outgoingRequestsQueue);
			}).As<GameRulesServing>().As<IDisposable>().As<IGameRules>().Keyed<object>(typeof(GameRulesServing).FullName).SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				return new GameRulesMotivationTalkController(l_actionsQueue);
			}).As<GameRulesMotivationTalkController>().As<IDisposable>().As<IGameRules>().Keyed<object>(typeof(GameRulesMotivationTalkController).FullName).SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				return new GameRulesCoachTimeController(l_actionsQueue);
			}).As<GameRulesCoachTimeController>().As<IDisposable>().As<IGameRules>().Keyed<object>(typeof(GameRulesCoachTimeController).FullName).SingleInstance();


			// Has no constructor dependencies, so it never triggers other resolves.
			builder.Register(c => new GameRulesSet()).As<GameRulesSet>().As<IDisposable>().As<IGameRules>().Keyed<object>(typeof(GameRulesSet).FullName).SingleInstance();
			
			// Gathers the rule singletons by concrete type, so the objects it holds are the same
			// ones returned for IGameRules elsewhere. It is exposed as IUnsubsciber and not as
			// IDisposable or IGameRules. Any component that asks for GameRules pulls in this whole
			// set on first resolve.
			builder.Register(c =>
			{
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				var l_teamsDataManager = c.Resolve<TeamsDataManager>();
				var l_rulesPoints = c.Resolve<GameRulesPoints>();
				var l_rulesContendersChanges = c.Resolve<GameRulesContendersChanges>();
				var r_rulesChallenge = c.Resolve<GameRulesChallenge>();
				var l_rulesServing = c.Resolve<GameRulesServing>();
				var l_rulesMotivationTalkController = c.Resolve<GameRulesMotivationTalkController>();
				var l_rulesCoachTimeController = c.Resolve<GameRulesCoachTimeController>();
				var r_achievementsManager = c.Resolve<AchievementsManager>();
				var l_gameRulesSet = c.Resolve<GameRulesSet>();
				var l_gameRulesJudge = c.Resolve<GameRulesJudge>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new GameRules(l_gameSaveManager,l_teamsDataManager,l_rulesPoints, l_rulesContendersChanges,r_rulesChallenge,l_rulesServing, l_rulesMotivationTalkController, l_rulesCoachTimeController,r_achievementsManager, l_gameRulesSet, 
				                     l_gameRulesJudge, l_requestsQueue);
			}).As<GameRules>().As<IUnsubsciber>().Keyed<object>(typeof(GameRules).FullName).SingleInstance();

			// Must leave every handler registered As<IClientRequestHandler> before Build, because
			// the list resolved just below is made from those registrations.
			LoadClientsRequestHandlers(builder);
			
			// IList<IClientRequestHandler> is an Autofac implicit collection holding one instance
			// of every registration exposed as IClientRequestHandler, in registration order. A
			// handler registered without As<IClientRequestHandler> never reaches this dictionary.
			// The dictionary itself has no name key, so it is reachable only by type.
			builder.Register(c =>
			{
				var l_requestsHandlersWorkerWorker = c.Resolve<IList<IClientRequestHandler>>();
				return new ClientRequestHandlersDictionary(l_requestsHandlersWorkerWorker);
			}).As<ClientRequestHandlersDictionary>().SingleInstance();

			// Wraps the dictionary of handlers and is itself handed only to
			// CoreNetworkClientWorker. It has no name key.
			builder.Register(c =>
			{
				var l_requetsHandlersWorker = c.Resolve<ClientRequestHandlersDictionary>();
				return new GenericClientRequestHandler(l_requetsHandlersWorker);
			}).As<GenericClientRequestHandler>().SingleInstance();
			
			// Joins the outgoing requests queue and the handler dispatch chain in one worker. View
			// models ask for it as INetworkClientWorker, and it is keyed under both the class and
			// interface full names. All of these return one instance.
			builder.Register(c =>
			{
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				var l_requestsDictHandler = c.Resolve<GenericClientRequestHandler>();
				return new CoreNetworkClientWorker(l_requestsQueue, l_requestsDictHandler);
			}).As<CoreNetworkClientWorker>().As<INetworkClientWorker>().As<IDisposable>().Keyed<object>(typeof(CoreNetworkClientWorker).FullName).Keyed<object>(typeof(INetworkClientWorker).FullName).SingleInstance();

			// Registered after BririTorProvider and VirtualStoreAssets, which already depend on
			// it. Lazy resolution makes this order harmless.
			builder.Register(c => new ClientCache()).As<ClientCache>().Keyed<object>(typeof(ClientCache).FullName).SingleInstance();
			
			// Exposed as IMainMenuInitializationAction, so a collection resolve of that interface
			// includes it. It has no name key.
			builder.Register(c =>
			{
				var l_webServiceProvider = c.Resolve<WebServiceProvider>();
				
				return new MainMenuOrderedActionWhatsNewPopup(l_webServiceProvider);
				
			}).As<IMainMenuInitializationAction>().As<MainMenuOrderedActionWhatsNewPopup>().SingleInstance();

			builder.Register(c =>
			{
				var l_webServiceProvider = c.Resolve<WebServiceProvider>();
				var m_clientCache = c.Resolve<ClientCache>();
				var l_storeAssets = c.Resolve<StoreAssets>();
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				return new EveryDayPointsManager(l_webServiceProvider, m_clientCache, l_storeAssets, l_actionsQueue);
			}).As<EveryDayPointsManager>().Keyed<object>(typeof(EveryDayPointsManager).FullName).SingleInstance();

			// This is the widest service here. Its first resolve can build BririTorProvider with
			// both social providers, VirtualStoreAssets, EveryDayPointsManager and the caches,
			// each reused afterwards.
			builder.Register(c =>
				{
					var l_provider = c.Resolve<BririTorProvider>();
					var l_webProvider = c.Resolve<WebServiceProvider>();
					var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
					var l_virtualStoreAssets = c.Resolve<VirtualStoreAssets>();
					var l_storeAssets = c.Resolve<StoreAssets>();
					var l_clientCache = c.Resolve<ClientCache>();
					var l_everyDayPoints = c.Resolve<EveryDayPointsManager>();
					return new LoginHelper(l_provider, l_webProvider, l_actionsQueue, l_virtualStoreAssets, l_storeAssets, 
					                       l_clientCache,l_everyDayPoints);
				}).As<LoginHelper>().Keyed<object>(typeof(LoginHelper).FullName).SingleInstance();
			
			
			// Depends on GameRules, so creating it creates the full rule set. It is also exposed
			// as IDisposable alongside the rules.
			builder.Register(c =>
			{
				var l_gameRules = c.Resolve<GameRules>();
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				var l_achievementsManager = c.Resolve<AchievementsManager>();
				var l_queue = c.Resolve<OutgoingClientRequestsQueue>();
				return new StatisticsController(l_gameRules, l_gameSaveManager, l_achievementsManager, l_queue);
			}).As<StatisticsController>().Keyed<object>(typeof(StatisticsController).FullName).As<IDisposable>().SingleInstance();
			
			// View models are registered last; they only consume services registered above.
			LoadClientViewModels(builder);
		}

		/// <summary>
		/// Every handler is a singleton exposed as IClientRequestHandler and as its own class, with
		/// no name key. Each takes the main-thread queue and the outgoing queue. A few also take
		/// MultiplayerMatchCache, ClientCache, GameSaveManager, GameRules or PauseRequestHolder.
		/// The order below is the order of the list given to ClientRequestHandlersDictionary.
		/// </summary>
		private static void LoadClientsRequestHandlers(ContainerBuilder builder)
		{
			// Besides the two queues, it needs both caches.
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				
				var l_clientCache = c.Resolve<ClientCache>();
				var l_multiplayerMatchCache = c.Resolve<MultiplayerMatchCache>();
				return new ConfirmationRequestHandler(l_actionsQueue, l_requestsQueue, l_clientCache, l_multiplayerMatchCache);
			}).As<IClientRequestHandler>().As<ConfirmationRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_multiplayerMatchCache = c.Resolve<MultiplayerMatchCache>();
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				
				return new MouseTouchRequestHandler(l_multiplayerMatchCache, l_actionsQueue, l_requestsQueue);
			}).As<IClientRequestHandler>().As<MouseTouchRequestHandler>().SingleInstance();
			
			// This is the only handler given GameSaveManager.
			builder.Register(c =>
			{
				var l_multiplayerMatchCache = c.Resolve<MultiplayerMatchCache>();
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				return new MatchStartingRequestHandler(l_multiplayerMatchCache, l_actionsQueue, l_requestsQueue, l_gameSaveManager);
			}).As<MatchStartingRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_multiplayerMatchCache = c.Resolve<MultiplayerMatchCache>();
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new MatchIsFullRequestHandler(l_multiplayerMatchCache, l_actionsQueue, l_requestsQueue);
			}).As<MatchIsFullRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new DisconnectionRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<DisconnectionRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new PlayerLeaveMatchRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<PlayerLeaveMatchRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				var l_multiplayerCache = c.Resolve<MultiplayerMatchCache>();
				return new MatchChangeReadyStatusRequestHandler(l_actionsQueue, l_requestsQueue, l_multiplayerCache);
			}).As<MatchChangeReadyStatusRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			// Needs GameRules, so the first resolve of the handler list constructs GameRules and
			// all of its rules if they do not exist yet.
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				var l_multiplayerCache = c.Resolve<MultiplayerMatchCache>();
				var l_gameRules = c.Resolve<GameRules>();
				return new GameSceneLoadedRequestHandlers(l_actionsQueue, l_requestsQueue, l_multiplayerCache, l_gameRules);
			}).As<GameSceneLoadedRequestHandlers>().As<IClientRequestHandler>().SingleInstance();

			// From here most handlers take only the two queues. A new handler follows the same
			// shape and needs As<IClientRequestHandler> to be dispatched.
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new TeamPlayBlockControllerTouchRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<TeamPlayBlockControllerTouchRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new TouchUserInfoRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<TouchUserInfoRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new SetServeTeamRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<SetServeTeamRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new SetGameStateRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<SetGameStateRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new TeamScoredSetRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<TeamScoredSetRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new GameServingPreparePositionsRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<GameServingPreparePositionsRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new AddForceRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<AddForceRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new ServeForceRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<ServeForceRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new MoveContenderToPositionRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<MoveContenderToPositionRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new BothPlayersInitiatedRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<BothPlayersInitiatedRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new AcceptTeamPointsRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<AcceptTeamPointsRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new DoChangesRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<DoChangesRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new ActionPassDownForceRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<ActionPassDownForceRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new ActionPassForceRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<ActionPassForceRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new ActionStrikeForceRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<ActionStrikeForceRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new ActionStrikeUpForceRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<ActionStrikeUpForceRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new NetForceRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<NetForceRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new ContenderTouchBallRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<ContenderTouchBallRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new BallTouchedNetPreviousRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<BallTouchedNetPreviousRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new BallPhysicsStateRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<BallPhysicsStateRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new ContenderOnPositionRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<ContenderOnPositionRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			// The latency checker and latency info handlers are two separate singletons that share
			// only the queues.
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new LatencyCheckerRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<LatencyCheckerRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new LatencyInfoRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<LatencyInfoRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new GameServingOnPositionsRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<GameServingOnPositionsRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			// Needs the multiplayer cache in addition to the queues, like the ready-status and
			// scene-loaded handlers.
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				var l_multiplayerCache = c.Resolve<MultiplayerMatchCache>();
				return new SetServingContenderRequestHandler(l_actionsQueue, l_requestsQueue, l_multiplayerCache);
			}).As<SetServingContenderRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new IncrementPositionAndChangePositionRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<IncrementPositionAndChangePositionRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new ContenderPositionLerpRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<ContenderPositionLerpRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new PrepareForStrikeOnPositionRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<PrepareForStrikeOnPositionRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new TakeChallengeRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<TakeChallengeRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
			// Shares the PauseRequestHolder singleton with PauseStartStopRequestHandler below, so
			// both handlers act on the same holder.
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				var l_pauseRequestsHolder = c.Resolve<PauseRequestHolder>();
				return new PauseRequestHandler(l_actionsQueue, l_requestsQueue, l_pauseRequestsHolder);
			}).As<PauseRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				return new ChallengeJudgeDecisionRequestHandler(l_actionsQueue, l_requestsQueue);
			}).As<ChallengeJudgeDecisionRequestHandler>().As<IClientRequestHandler>().SingleInstance();

			// The last handler in the list, and so the last entry in the collection given to the
			// dictionary.
			builder.Register(c =>
			{
				var l_actionsQueue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_requestsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				var l_pauseRequestsHolder = c.Resolve<PauseRequestHolder>();
				return new PauseStartStopRequestHandler(l_actionsQueue, l_requestsQueue, l_pauseRequestsHolder);
			}).As<PauseStartStopRequestHandler>().As<IClientRequestHandler>().SingleInstance();
			
		}

		/// <summary>
		/// Only PopupViewModel is a singleton. Every other view model is InstancePerDependency, so
		/// each resolve returns a new object while the services passed into it are the shared
		/// singletons. If such an object is disposable and resolved from the root container,
		/// Autofac keeps it tracked until the container is disposed.
		/// </summary>
		private static void LoadClientViewModels(ContainerBuilder builder)
		{
			// A single popup view model and its translator are reused for the whole container
			// lifetime.
			builder.Register(c =>
			{
				var l_gameTranslator = c.Resolve<GameTranslator>();

				return new PopupViewModel(l_gameTranslator);
			}).As<PopupViewModel>().Keyed<object>(typeof(PopupViewModel).FullName).SingleInstance();
			
			// l_queue holds the main-thread actions queue and l_actionsQueue holds the outgoing
			// requests queue. They are passed by position in that order, after the teams manager.
			builder.Register(c =>
			{
				var l_workerClient = c.Resolve<INetworkClientWorker>();
				var l_gameTranslator = c.Resolve<GameTranslator>();
				var l_multiplayerCache = c.Resolve<MultiplayerMatchCache>();
				var l_cache = c.Resolve<ClientCache>();
				var l_queue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_teamsDataManager = c.Resolve<TeamsDataManager>();
				var l_actionsQueue = c.Resolve<OutgoingClientRequestsQueue>();
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				return new WaitingForSecondPlayerViewModel(l_workerClient, l_gameTranslator, l_multiplayerCache, l_cache, l_queue, l_teamsDataManager, l_actionsQueue, l_gameSaveManager);
			}).As<WaitingForSecondPlayerViewModel>().Keyed<object>(typeof(WaitingForSecondPlayerViewModel).FullName).InstancePerDependency();
			
			// Has no dependencies. A fresh instance is built on every resolve.
			builder.Register(c => new AdsViewModel()).As<AdsViewModel>().Keyed<object>(typeof(AdsViewModel).FullName).InstancePerDependency();
			
			// Gets the network worker through INetworkClientWorker, so it receives the same
			// CoreNetworkClientWorker instance as every other consumer.
			builder.Register(c =>
			{
				var l_networkClient = c.Resolve<INetworkClientWorker>();
				var l_webServiceProvider = c.Resolve<WebServiceProvider>();
				var l_queue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				return new MainMenuTopButtonsViewModel(l_networkClient, l_webServiceProvider, l_queue, l_gameSaveManager);
			}).As<MainMenuTopButtonsViewModel>().Keyed<object>(typeof(MainMenuTopButtonsViewModel).FullName).InstancePerDependency();
			
			builder.Register(c =>
			{
				var l_achievementsManager = c.Resolve<AchievementsManager>();
				var l_gameTranslator = c.Resolve<GameTranslator>();
				var l_queue = c.Resolve<CoreMainThreadActionsQueue>();
				return new MainMenuBottomButtonsViewModel(l_achievementsManager, l_gameTranslator, l_queue);
			}).As<MainMenuBottomButtonsViewModel>().Keyed<object>(typeof(MainMenuBottomButtonsViewModel).FullName).InstancePerDependency();
			
			builder.Register(c =>
			{
				var l_achievementsManager = c.Resolve<AchievementsManager>();
				return new AchievementsViewModel(l_achievementsManager);
			}).As<AchievementsViewModel>().Keyed<object>(typeof(AchievementsViewModel).FullName).InstancePerDependency();
			
			// Shares the AdsManager singleton with the team-selection and experience popup view
			// models.
			builder.Register(c=>
			{
				var l_storeAssets = c.Resolve<StoreAssets>();
				var l_adsManager = c.Resolve<AdsManager>();
				var l_gameTranslator = c.Resolve<GameTranslator>();
				return new ExperienceViewModel(l_storeAssets, l_adsManager, l_gameTranslator);
			}).As<ExperienceViewModel>().Keyed<object>(typeof(ExperienceViewModel).FullName).InstancePerDependency();
			
			builder.Register(c =>
			{
				var l_gameTranslator = c.Resolve<GameTranslator>();
				return new InstructionViewModel(l_gameTranslator);
			}).As<InstructionViewModel>().Keyed<object>(typeof(InstructionViewModel).FullName).InstancePerDependency();
			
			builder.Register(c=>
			{
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				var l_gameTranslator = c.Resolve<GameTranslator>();
				return new LoadingSavedGamesViewModel(l_gameSaveManager, l_gameTranslator);
			}).As<LoadingSavedGamesViewModel>().Keyed<object>(typeof(LoadingSavedGamesViewModel).FullName).InstancePerDependency();
			
			builder.Register(c =>
			{
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				return new DifficultyViewModel(l_gameSaveManager);
			}).As<DifficultyViewModel>().Keyed<object>(typeof(DifficultyViewModel).FullName).InstancePerDependency();
			
			builder.Register(c =>
			{
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				var l_gameTranslator = c.Resolve<GameTranslator>();
				return new MatchLengthViewModel(l_gameSaveManager, l_gameTranslator);
			}).As<MatchLengthViewModel>().Keyed<object>(typeof(MatchLengthViewModel).FullName).InstancePerDependency();
			
			// Has no dependencies. It is new per resolve like the other screen view models.
			builder.Register(c =>
			{
				return new TopBarViewModel();
			}).As<TopBarViewModel>().Keyed<object>(typeof(TopBarViewModel).FullName).InstancePerDependency();
			
			// The slots view model uses VirtualStoreAssets, not the raw StoreAssets, plus the
			// shared asset bundle manager.
			builder.Register(c =>
			{
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				var l_teamDataManager = c.Resolve<TeamsDataManager>();
				var l_store = c.Resolve<VirtualStoreAssets>();
				var l_bundleManager = c.Resolve<AssetBundleManager>();
				return new SelectTeamSlotsViewModel(l_gameSaveManager, l_teamDataManager, l_store, l_bundleManager);
			}).As<SelectTeamSlotsViewModel>().Keyed<object>(typeof(SelectTeamSlotsViewModel).FullName).InstancePerDependency();

			// l_saveTeams is the TeamsDataManager singleton, passed last.
			builder.Register(c =>
			{
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				var l_tournamentManager = c.Resolve<TournamentManager>();
				var l_virtualStore = c.Resolve<VirtualStoreAssets>();
				var l_achievements = c.Resolve<AchievementsManager>();
				var l_translator = c.Resolve<GameTranslator>();
				var l_queue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_adsManager = c.Resolve<AdsManager>();
				var l_saveTeams = c.Resolve<TeamsDataManager>();
				return new SelectTeamViewModel(l_gameSaveManager, l_tournamentManager, l_virtualStore, l_achievements, l_translator, l_queue, l_adsManager, l_saveTeams);
			}).As<SelectTeamViewModel>().Keyed<object>(typeof(SelectTeamViewModel).FullName).InstancePerDependency();
			
			// Takes the same eight arguments as SelectTeamViewModel in the same order, plus the
			// network worker and the multiplayer match cache.
			builder.Register(c =>
			{
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				var l_tournamentManager = c.Resolve<TournamentManager>();
				var l_virtualStore = c.Resolve<VirtualStoreAssets>();
				var l_achievements = c.Resolve<AchievementsManager>();
				var l_translator = c.Resolve<GameTranslator>();
				var l_queue = c.Resolve<CoreMainThreadActionsQueue>();
				var l_adsManager = c.Resolve<AdsManager>();
				var l_saveTeams = c.Resolve<TeamsDataManager>();
				var l_networkClient = c.Resolve<INetworkClientWorker>();
				var l_multiplayerMatchCache = c.Resolve<MultiplayerMatchCache>();
				return new SelectTeamMultiplayerViewModel(l_gameSaveManager, l_tournamentManager, l_virtualStore, l_achievements, l_translator, l_queue, l_adsManager, l_saveTeams,
				                                          l_networkClient, l_multiplayerMatchCache);
			}).As<SelectTeamMultiplayerViewModel>().Keyed<object>(typeof(SelectTeamMultiplayerViewModel).FullName).InstancePerDependency();

			builder.Register(c =>
			{
				var l_store = c.Resolve<VirtualStoreAssets>();
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				var l_gameTranslator = c.Resolve<GameTranslator>();
				return new SelectedTeamSkillViewModel(l_store, l_gameSaveManager, l_gameTranslator);
			}).As<SelectedTeamSkillViewModel>().Keyed<object>(typeof(SelectedTeamSkillViewModel).FullName).InstancePerDependency();
			
			builder.Register(c =>
			{
				var l_translator = c.Resolve<GameTranslator>();
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				return new LoadingTournamentViewModel(l_translator, l_gameSaveManager);
			}).As<LoadingTournamentViewModel>().Keyed<object>(typeof(LoadingTournamentViewModel).FullName).InstancePerDependency();
			
			builder.Register(c =>
			{
				var l_gameSaveManager = c.Resolve<GameSaveManager>();
				var l_translator = c.Resolve<GameTranslator>();
				var l_tournamentManager = c.Resolve<TournamentManager>();
				return new BeforeMatchViewModel(l_gameSaveManager, l_translator, l_tournamentManager);
			}).As<BeforeMatchViewModel>().Keyed<object>(typeof(BeforeMatchViewModel).FullName).InstancePerDependency();

			// Has no dependencies. A new scores view model is built each time one is resolved.
			builder.Register(c =>
			{
				return new InGameScoresViewModel();
			}).As<InGameScoresViewModel>().Keyed<object>(typeof(InGameScoresViewModel).FullName).InstancePerDependency();
			
			// Receives the shared AdsManager, so every popup instance works with the same ads
			// state.
			builder.Register(c =>
			{
				var l_adsManager = c.Resolve<AdsManager>();
				
				return new ExperiencePopupViewModel(l_adsManager);
			}).As<ExperiencePopupViewModel>().Keyed<object>(typeof(ExperiencePopupViewModel).FullName).InstancePerDependency();
		}
	}
}
