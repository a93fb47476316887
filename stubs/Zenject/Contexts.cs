// Stand-in for Zenject's Context, SceneContext and ProjectContext, written for this project from the calls in its code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// A MonoBehaviour that owns a container: it runs its installers, injects its hierarchy and
    /// starts the container's lifecycle. Installers are the listed ones, or, when none are listed,
    /// the MonoInstallers on the context's GameObject and its children.
    /// </summary>
    public abstract class Context : MonoBehaviour
    {
        [SerializeField]
        private List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        [SerializeField]
        private List<ScriptableObjectInstaller> _scriptableObjectInstallers = new List<ScriptableObjectInstaller>();

        public IEnumerable<MonoInstaller> Installers
        {
            get { return _monoInstallers; }
            set { _monoInstallers = value == null ? new List<MonoInstaller>() : value.ToList(); }
        }

        public IEnumerable<ScriptableObjectInstaller> ScriptableObjectInstallers
        {
            get { return _scriptableObjectInstallers; }
            set { _scriptableObjectInstallers = value == null ? new List<ScriptableObjectInstaller>() : value.ToList(); }
        }

        public abstract DiContainer Container { get; }

        /// <summary>
        /// Binds the context itself, injects and runs each of the MonoInstallers and the
        /// ScriptableObjectInstallers (in that order), injects every other MonoBehaviour under the
        /// given roots, starts the container (NonLazy, Initialize) and adds the kernel.
        /// </summary>
        protected void Install(DiContainer container, IEnumerable<GameObject> roots)
        {
            container.Context = this;
            container.Bind(GetType()).FromInstance(this);

            var monoInstallers = _monoInstallers.Where(i => i != null).ToList();
            if (monoInstallers.Count == 0)
            {
                monoInstallers = GetComponentsInChildren<MonoInstaller>(true).ToList();
            }
            var installers = monoInstallers.Cast<IInstaller>()
                .Concat(_scriptableObjectInstallers.Where(i => i != null))
                .ToList();
            // Each installer is injected right before it installs, so it may take what the
            // installers before it bound.
            foreach (var installer in installers)
            {
                container.Inject(installer);
                installer.InstallBindings();
            }

            var behaviours = roots.Where(root => root != null)
                .SelectMany(DiContainer.Behaviours)
                .Where(b => !(b is MonoInstaller) && !(b is Context) && !(b is MonoKernel))
                .ToList();
            foreach (var behaviour in behaviours)
            {
                container.Inject(behaviour);
            }

            container.Start();
            gameObject.AddComponent<MonoKernel>().Run(container);
        }
    }

    /// <summary>
    /// The context of one scene. Its Awake runs before any other in the scene: it takes the
    /// ProjectContext's container as parent and installs over the whole scene, inactive objects
    /// included.
    /// </summary>
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        private DiContainer _container;

        public override DiContainer Container
        {
            get { return _container; }
        }

        private void Awake()
        {
            _container = new DiContainer(ProjectContext.Instance.Container);
            Install(_container, gameObject.scene.GetRootGameObjects());
        }
    }

    /// <summary>
    /// The context shared by every scene, made on first use of Instance from the prefab at
    /// Resources "ProjectContext" (a GameObject with a ProjectContext component and its
    /// installers), or as an empty context when there is no such resource. It is kept across
    /// scene loads.
    /// </summary>
    [DefaultExecutionOrder(-9999)]
    public class ProjectContext : Context
    {
        private const string ResourcePath = "ProjectContext";

        private static ProjectContext _instance;

        private DiContainer _container;

        public override DiContainer Container
        {
            get { return _container; }
        }

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    Create();
                }
                return _instance;
            }
        }

        private static void Create()
        {
            var prefab = Resources.Load<GameObject>(ResourcePath);
            GameObject copy;
            bool active = true;
            if (prefab == null)
            {
                copy = new GameObject(ResourcePath);
                copy.SetActive(false);
                copy.AddComponent<ProjectContext>();
            }
            else
            {
                active = prefab.activeSelf;
                prefab.SetActive(false);
                try
                {
                    copy = Object.Instantiate(prefab);
                }
                finally
                {
                    prefab.SetActive(active);
                }
                copy.name = ResourcePath;
            }
            var context = copy.GetComponent<ProjectContext>();
            if (context == null)
            {
                throw new ZenjectException("Resource '" + ResourcePath + "' has no ProjectContext component");
            }
            DontDestroyOnLoad(copy);
            _instance = context;
            context._container = new DiContainer();
            context.Install(context._container, new[] { copy });
            if (active)
            {
                copy.SetActive(true);
            }
        }
    }
}
