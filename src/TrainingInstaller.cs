/*
 * Zenject bindings for the training scene. The progress and mission managers are bound as single
 * instances. The per-discipline training components come from prefabs loaded by Resources path,
 * and the hero and trainer components come from new empty GameObjects. Spawnable elements get
 * factories that instantiate a prefab for each created object. Pools for those elements are bound
 * transient.
 */
using Hero;
using Training;
using Zenject;
using UnityEngine;
using TorsaRen;

public class TrainingInstaller : MonoInstaller { 
	
    /// <summary>
    /// AsSingle shares one instance across every injection in this container; AsTransient creates a
    /// new one for each injection.
    /// </summary>
    public override void InstallBindings()
    {
        //CONTROLLER
        Container.Bind<ProgressManager>().AsSingle();
        Container.Bind<MissionManager>().AsSingle();
        // Instantiates the prefab at this Resources path and injects the component found on it, so
        // the prefab must exist there and carry that component.
        Container.Bind<TrainingMelee>()  .FromComponentInNewPrefabResource("Training/TrainingMelee")  .AsSingle();
        Container.Bind<TrainingRange>()  .FromComponentInNewPrefabResource("Training/TrainingRange")  .AsSingle();
        Container.Bind<TrainingDefense>().FromComponentInNewPrefabResource("Training/TrainingDefense").AsSingle();
        Container.Bind<TrainingAgility>().FromComponentInNewPrefabResource("Training/TrainingAgility").AsSingle();
        Container.Bind<TrainingMagic>()  .FromComponentInNewPrefabResource("Training/TrainingMagic")  .AsSingle();
        
        //ELEMENTS B
        Container.Bind<HeroAgility>() .FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<HeroMelee>()   .FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<HeroMagic>()     .FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<TrainerAgility>().FromNewComponentOnNewGameObject().AsSingle();
        // Transient, so every consumer that injects TrainerMelee gets its own new GameObject and
        // component.
        Container.Bind<TrainerMelee>()  .FromNewComponentOnNewGameObject().AsTransient();
        Container.Bind<TrainerMagic>()  .FromNewComponentOnNewGameObject().AsSingle();
        
        
        
        //ELEMENTS C
        Container.Bind<FollowMouse>().WithId("crosshair").FromComponentInNewPrefabResource("Training/Elements/Crosshair").AsSingle();
        Container.Bind<HeroBow>()     .FromComponentInNewPrefabResource("Training/Elements/HeroBow") .AsSingle();
        Container.Bind<HeroDefense>() .FromComponentInNewPrefabResource("Training/Elements/HeroDefense").AsSingle();
        Container.Bind<SoulceryBall>().FromComponentInNewPrefabResource("Training/Elements/SoulceryBall").AsSingle();
        
        // Each call to the factory's Create instantiates a new copy of the prefab and returns its
        // Arrow component.
        Container.BindFactory<Arrow, Arrow.Factory>()
            .FromComponentInNewPrefabResource("Training/Elements/Arrow");
        
        Container.BindFactory<TargetCoin, TargetCoin.Factory>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetCoin");
        
        Container.BindFactory<TargetDummy, TargetDummy.Factory>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetDummy");
            
        Container.BindFactory<TargetGround, TargetGround.Factory>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetGround");
        
        Container.BindFactory<TargetExtent, TargetExtent.Factory>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetExtent");
        
        Container.BindFactory<TargetRotate, TargetRotate.Factory>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetRotate");
        
        Container.BindFactory<TargetRoll, TargetRoll.Factory>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetRoll");
        
        Container.BindFactory<TargetMagic, TargetMagic.Factory>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetMagic");
        
        // These factories use per-type class names such as FactoryRing and FactoryStar rather than
        // a nested Factory.
        Container.BindFactory<TargetRing, TargetRing.FactoryRing>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetRing");
        
        Container.BindFactory<TargetStar, TargetStar.FactoryStar>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetStar");
            
        Container.BindFactory<TargetGravity, TargetGravity.FactoryGravity>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetGravity");
            
        Container.BindFactory<TargetMagicFill, TargetMagicFill.FactoryMagicFill>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetMagicFill");
            
        Container.BindFactory<TargetChaser, TargetChaser.FactoryChaser>()
            .FromComponentInNewPrefabResource("Training/Elements/TargetChaser");
            
        Container.BindFactory<Bumper, Bumper.Factory>().FromComponentInNewPrefabResource("Training/Elements/Bumper");
        
        // Bound under the ProjTrain id, so the consumer must ask for the Projectile factory with
        // that id.
        Container.BindFactory<Projectile, Projectile.Factory>().WithId(ProjTrain).FromComponentInNewPrefabResource("Training/Elements/ProjectileTraining");
        
        // Transient, so every class that injects a pool receives its own separate instance.
        Container.Bind<Pool<Arrow>>()            .AsTransient();
        Container.Bind<Pool<TargetCoin>>()       .AsTransient();
        Container.Bind<Pool<TargetDummy>>()      .AsTransient();
        Container.Bind<Pool<TargetGround>>()     .AsTransient();
        Container.Bind<Pool<TargetExtent>>()     .AsTransient();
        Container.Bind<Pool<TargetRotate>>()     .AsTransient();
        Container.Bind<Pool<TargetRoll>>()       .AsTransient();
        Container.Bind<Pool<TargetMagic>>()      .AsTransient();
        Container.Bind<Pool<TargetMagicFill>>()  .AsTransient();
        Container.Bind<Pool<TargetRing>>()       .AsTransient();
        Container.Bind<Pool<TargetStar>>()       .AsTransient();
        Container.Bind<Pool<TargetGravity>>()    .AsTransient();
        Container.Bind<Pool<TargetChaser>>()     .AsTransient();
        Container.Bind<Pool<Bumper>>()           .AsTransient();
        Container.Bind<Pool<Projectile>>()       .AsTransient();
        
        
    }
    
    /// <summary>
    /// String ids for projectile bindings; ProjTrain is the id used for the training projectile
    /// factory above.
    /// </summary>
    public const string ProjTrain = "ProjectileTraining", ProjFireball = "ProjectileFireball";

}
