/*
 * Lazily creates one settings object per subclass, gives it keyed file storage under the app's
 * persistent data folder and loads it before first use; subclasses supply Load and Save.
 */
using TorroVel;
using System;
using UnityEngine;

namespace Fenlera
{

    public abstract class UserPropertiesBase<T> where T : UserPropertiesBase<T>
    {
        protected static readonly byte[] SharedKey = Encryption.StringToByteArray("0000000000000000000000000000000000000000000000000000000000000000");

        protected IPersistence DataPersistence;

        //
        // Singleton implementation
        //
        #region Singleton
        private static T _instance = null;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Activator.CreateInstance<T> needs a public parameterless constructor on T.
                    // _instance is assigned before Init, so Load can reach Instance without
                    // creating a second object.
                    _instance = Activator.CreateInstance<T>();
                    _instance.Init();
                }
                return _instance;
            }
        }
        #endregion Singleton

        protected virtual void Init()
        {
            this.DataPersistence = new FilePersistence(Application.persistentDataPath + "/userproperties/", SharedKey);
            this.Load();
        }

        protected abstract void Load();

        public abstract Boolean Save();
    }
}
