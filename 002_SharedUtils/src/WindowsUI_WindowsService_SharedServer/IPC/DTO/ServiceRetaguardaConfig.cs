/*
 * Holds a server URL, database instance, database name, Windows-authentication flag, user,
 * password and a Guid version identifier. It implements INotifyPropertyChanged so bindings refresh
 * when any of these changes. Each setter stores the value and raises PropertyChanged only when it
 * differs from the stored one, naming the property with a string literal.
 */
using System;
using System.ComponentModel;

namespace WindowsUI_WindowsService_SharedServer.IPC.DTO
{
    public class ServiceRetaguardaConfig : INotifyPropertyChanged
    {
        #region [ Fields ]
        private Guid _identificadorVersaoConfig;
        private String _urlServidorRetaguarda;
        private String _instanciaDataBaseNome;
        private String _instanciaDataBaseNomeBancoDados;
        private bool _instanciaDataBaseAutenticacaoWindows;
        private String _instanciaDataBaseUsuario;
        private String _instanciaDatabaseSenha;
        #endregion
        #region [ Construtor ]
        /// <summary>
        /// A new instance starts with null strings, false for Windows authentication and
        /// default(Guid) as the identifier.
        /// </summary>
        public ServiceRetaguardaConfig() { }
        #endregion
        #region [ Properties ]
        public String UrlServidorRetaguarda
        {
            get { return _urlServidorRetaguarda; }
            set
            {
                // String inequality compares by value with ordinal rules, so assigning "abc" after
                // "abc" raises nothing, while "ABC" after "abc" does.
                if(value != _urlServidorRetaguarda)
                {
                    _urlServidorRetaguarda = value;
                    // The literal must match the property name exactly, or bindings to
                    // UrlServidorRetaguarda would not refresh.
                    OnPropertyChanged(new PropertyChangedEventArgs("UrlServidorRetaguarda"));
                }
            }
        }
        public String InstanciaDataBaseNome
        {
            get { return _instanciaDataBaseNome; }
            set
            {
                if (value != _instanciaDataBaseNome)
                {
                    _instanciaDataBaseNome = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("InstanciaDataBaseNome"));
                }
            }
        }
        public String InstanciaDataBaseNomeBancoDados
        {
            get { return _instanciaDataBaseNomeBancoDados; }
            set
            {
                if (value != _instanciaDataBaseNomeBancoDados)
                {
                    _instanciaDataBaseNomeBancoDados = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("InstanciaDataBaseNomeBancoDados"));
                }
            }
        }
        public bool InstanciaDataBaseAutenticacaoWindows
        {
            get { return _instanciaDataBaseAutenticacaoWindows; }
            set
            {
                // Assigning the current bool raises nothing; only a flip between true and false
                // notifies.
                if (value != _instanciaDataBaseAutenticacaoWindows)
                {
                    _instanciaDataBaseAutenticacaoWindows = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("InstanciaDataBaseAutenticacaoWindows"));
                }
            }
        }
        public String InstanciaDataBaseUsuario
        {
            get { return _instanciaDataBaseUsuario; }
            set
            {
                if (value != _instanciaDataBaseUsuario)
                {
                    _instanciaDataBaseUsuario = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("InstanciaDataBaseUsuario"));
                }
            }
        }
        public String InstanciaDatabaseSenha
        {
            get { return _instanciaDatabaseSenha; }
            set
            {
                if (value != _instanciaDatabaseSenha)
                {
                    _instanciaDatabaseSenha = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("InstanciaDatabaseSenha"));
                }
            }
        }
        public Guid IdentificadorVersaoConfig
        {
            get { return _identificadorVersaoConfig; }
            set
            {
                // Guids compare by value, so a separate Guid with the same 16 bytes counts as
                // unchanged.
                if (value != _identificadorVersaoConfig)
                {
                    _identificadorVersaoConfig = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IdentificadorVersaoConfig"));
                }
            }
        }
        #endregion
        #region [ INotifyPropertyChanged ]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This method is public, so outside code can raise PropertyChanged with arguments of its
        /// choice; with no subscriber nothing happens.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion
    }
}
