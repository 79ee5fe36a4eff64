/*
 * Edits the Windows service's XML settings file through bound properties and restarts the service
 * after saving. The file is read into two XmlConfigSource copies: one stays as read at load and is
 * the baseline, and the property setters write into the other. ConfigChanged compares the two
 * copies key by key, and the IDataErrorInfo members run per-field rules; together they decide
 * whether Save may run. Save writes the edited copy, restarts the service, then reloads both
 * copies so the baseline matches the file again. The port and database tests ask the running
 * service over the IPC client, and work done off the UI thread shows its message boxes through
 * DispatcherService.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Nini.Config;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.ComponentModel;
using System.IO;
using System.Windows;
using WindowsUIServer.ViewModel;
using WCF_IPC_Library.Extensions;
using System.ServiceProcess;
using WindowsUI_WindowsService_SharedServer.IPC;

namespace WindowsUIServer.ViewModel
{
    [POCOViewModel]
    public class ServerServiceConfigViewModel : IDataErrorInfo
    {
        /// <summary>
        /// Copy as read from the file at load. It is only compared against, so ConfigChanged can
        /// tell which keys the user edited; LoadData refreshes it after each save.
        /// </summary>
        private XmlConfigSource OnLoadServiceXmlConfig;
        /// <summary>
        /// Copy that every property setter writes into and that SaveCore persists. It is loaded
        /// from the same path as the baseline, so the two match right after a load.
        /// </summary>
        private XmlConfigSource EditableServiceXmlConfig;
        /// <summary>
        /// Controller for the service named by ConstantesIPC.NomeWindowsService;
        /// ReiniciaWindowsService uses it to query, stop and start that service.
        /// </summary>
        public ServiceController _windowsService;
        /// <summary>
        /// Absolute path of the settings file, resolved against the application's base directory so
        /// it does not depend on the process working directory.
        /// </summary>
        private String PathArquivoServiceConfig;

        /// <summary>
        /// These getters return null in this class; the subclass built by ViewModelSource overrides
        /// them to find the services registered on the view.
        /// </summary>
        public virtual ICurrentWindowService CurrentWindowService { get { return null; } }
        /// <summary>
        /// PreferParents makes the lookup try the parent view model's services first.
        /// </summary>
        [ServiceProperty(SearchMode = ServiceSearchMode.PreferParents)]
        protected virtual IMessageBoxService MessageBoxService { get { return null; } }
        [ServiceProperty]
        public virtual IDispatcherService DispatcherService { get { return null; } }
        /// <summary>
        /// Resolved on each access through the GetService extension instead of through a generated
        /// override.
        /// </summary>
        IDialogService DialogService { get { return this.GetService<IDialogService>(); } }


        /// <summary>
        /// Protected so that instances come from Create. In the designer no controller, config
        /// sources or path are created; the load, save and Can methods also return early in design
        /// mode.
        /// </summary>
        protected ServerServiceConfigViewModel()
        {
            if (!ViewModelBase.IsInDesignMode)
            {
                _windowsService = new ServiceController(ConstantesIPC.NomeWindowsService);
                this.OnLoadServiceXmlConfig = new XmlConfigSource();
                this.EditableServiceXmlConfig = new XmlConfigSource();
                this.PathArquivoServiceConfig = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConstantesIPC.NomeArquivoConfiguracaoServico));
            }
        }

        /// <summary>
        /// ViewModelSource builds a runtime subclass that supplies the service properties and turns
        /// the public methods into commands, pairing each with its Can method where one exists.
        /// </summary>
        public static ServerServiceConfigViewModel Create()
        {
            return ViewModelSource.Create(() => new ServerServiceConfigViewModel());
        }

        private String _waitMessage;
        /// <summary>
        /// The setter only stores the value; SetIsBusy raises the change notification for it, as it
        /// does for IsBusy.
        /// </summary>
        public virtual string WaitMessage
        {
            get
            {
                return _waitMessage;
            }
            set
            {
                if (value != _waitMessage)
                {
                    _waitMessage = value;
                }
            }
        }

        private Boolean _isBusy;
        public virtual Boolean IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                if (value != _isBusy)
                {
                    _isBusy = value;
                }
            }
        }



        /// <summary>
        /// Reads 0 when the section or the key is missing. The setter announces only ConfigChanged,
        /// so controls bound to the Save state refresh.
        /// </summary>
        public virtual int PortaServidorRetaguarda
        {
            get
            {
                if (EditableServiceXmlConfig.Configs["ServidorWeb"] == null)
                    return 0;
                else
                    return EditableServiceXmlConfig.Configs["ServidorWeb"].GetInt("Porta", 0);
            }
            set
            {
                if (value != EditableServiceXmlConfig.Configs["ServidorWeb"].GetInt("Porta"))
                {
                    EditableServiceXmlConfig.Configs["ServidorWeb"].Set("Porta", value);
                    this.RaisePropertyChanged(vm => vm.ConfigChanged);
                }
            }
        }

        /// <summary>
        /// Changing this flag also re-announces EnderecoOuIP, because that field's validation rule
        /// reads this flag and its error must be re-queried when the flag flips.
        /// </summary>
        public virtual Boolean DetectarIPAutomaticamente
        {
            get
            {
                // Both sides default to true: with no section or no key, auto-detect is on, and the
                // setter compares against true when the key is missing.
                if (EditableServiceXmlConfig.Configs["ServidorWeb"] == null)
                    return true;
                else
                    return EditableServiceXmlConfig.Configs["ServidorWeb"].GetBoolean("DetectarIPAutomaticamente", true);
            }
            set
            {
                if (value != EditableServiceXmlConfig.Configs["ServidorWeb"].GetBoolean("DetectarIPAutomaticamente", true))
                {
                    EditableServiceXmlConfig.Configs["ServidorWeb"].Set("DetectarIPAutomaticamente", value);
                    this.RaisePropertyChanged(vm => vm.DetectarIPAutomaticamente);
                    this.RaisePropertyChanged(vm => vm.EnderecoOuIP);
                    this.RaisePropertyChanged(vm => vm.ConfigChanged);
                }
            }
        }

        /// <summary>
        /// The getter has no default, so a missing key reads as null, while the setter compares
        /// against "*". For example, with no key stored, typing "*" writes nothing and
        /// ConfigChanged stays false.
        /// </summary>
        public virtual string EnderecoOuIP
        {
            get
            {
                if (EditableServiceXmlConfig.Configs["ServidorWeb"] == null)
                    return string.Empty;
                else
                    return EditableServiceXmlConfig.Configs["ServidorWeb"].GetString("EnderecoOuIP");
            }
            set
            {
                if (value != EditableServiceXmlConfig.Configs["ServidorWeb"].GetString("EnderecoOuIP", "*"))
                {
                    EditableServiceXmlConfig.Configs["ServidorWeb"].Set("EnderecoOuIP", value);
                    this.RaisePropertyChanged(vm => vm.ConfigChanged);
                }
            }
        }

        /// <summary>
        /// Server instance name from the RetaguardaSQLServer section; it reads "" when the section
        /// or key is missing, and its format is checked by the indexer.
        /// </summary>
        public virtual String InstanciaDataBaseNome
        {
            get
            {
                if (EditableServiceXmlConfig.Configs["RetaguardaSQLServer"] == null)
                    return "";
                else
                    return EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].GetString("Server", "");
            }
            set
            {
                if (value != EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].GetString("Server"))
                {
                    EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].Set("Server", value);
                    this.RaisePropertyChanged(vm => vm.ConfigChanged);
                }
            }
        }

        public virtual String InstanciaDataBaseNomeBancoDados
        {
            get
            {
                if (EditableServiceXmlConfig.Configs["RetaguardaSQLServer"] == null)
                    return "";
                else
                    return EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].GetString("Database", "");
            }
            set
            {
                if (value != EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].GetString("Database"))
                {
                    EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].Set("Database", value);
                    this.RaisePropertyChanged(vm => vm.ConfigChanged);
                }
            }
        }

        /// <summary>
        /// Windows authentication defaults to true in the getter and in the setter's comparison.
        /// When it is on, the indexer does not require user and password.
        /// </summary>
        public virtual Boolean InstanciaDataBaseAutenticacaoWindows
        {
            get
            {
                if (EditableServiceXmlConfig.Configs["RetaguardaSQLServer"] == null)
                    return true;
                else
                    return EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].GetBoolean("WindowsAuthentication", true);
            }
            set
            {
                if (value != EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].GetBoolean("WindowsAuthentication", true))
                {
                    EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].Set("WindowsAuthentication", value);
                    this.RaisePropertyChanged(vm => vm.InstanciaDataBaseAutenticacaoWindows);
                    this.RaisePropertyChanged(vm => vm.ConfigChanged);
                }
            }
        }

        /// <summary>
        /// SQL login user, read as "" when missing; it is required only while Windows
        /// authentication is off.
        /// </summary>
        public virtual String InstanciaDataBaseUsuario
        {
            get
            {
                if (EditableServiceXmlConfig.Configs["RetaguardaSQLServer"] == null)
                    return "";
                else
                    return EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].GetString("User", "");
            }
            set
            {
                if (value != EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].GetString("User"))
                {
                    EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].Set("User", value);
                    this.RaisePropertyChanged(vm => vm.ConfigChanged);
                }
            }
        }

        /// <summary>
        /// SQL login password, stored as a plain key in the same section as the other database
        /// settings.
        /// </summary>
        public virtual String InstanciaDatabaseSenha
        {
            get
            {
                if (EditableServiceXmlConfig.Configs["RetaguardaSQLServer"] == null)
                    return "";
                else
                    return EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].GetString("Password", "");
            }
            set
            {
                if (value != EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].GetString("Password"))
                {
                    EditableServiceXmlConfig.Configs["RetaguardaSQLServer"].Set("Password", value);
                    this.RaisePropertyChanged(vm => vm.ConfigChanged);
                }
            }
        }






        /// <summary>
        /// Evaluated on every read; it is true when any of the eight tracked keys differs from the
        /// copy read at load. Get returns strings, so each check compares text: a key counts as
        /// changed when its stored text differs from the text in the file.
        /// </summary>
        public virtual Boolean ConfigChanged
        {
            get
            {
                return (IsConfigChanged("RetaguardaSQLServer", "Server")
                    || IsConfigChanged("RetaguardaSQLServer", "Database")
                    || IsConfigChanged("RetaguardaSQLServer", "User")
                    || IsConfigChanged("RetaguardaSQLServer", "Password")
                    || IsConfigChanged("RetaguardaSQLServer", "WindowsAuthentication")
                    || IsConfigChanged("ServidorWeb", "Porta")
                    || IsConfigChanged("ServidorWeb", "EnderecoOuIP")
                    || IsConfigChanged("ServidorWeb", "DetectarIPAutomaticamente"));
            }
        }

        /// <summary>
        /// Asks the indexer for every field's message and joins them; null messages add nothing.
        /// For example, an empty database name yields "Campo 'Banco de Dados' é Obrigatório.", the
        /// joined text is not empty, and the generic message is returned, which keeps CanSave
        /// false.
        /// </summary>
        public String Error
        {
            get
            {
                if (!String.IsNullOrEmpty((this[BindableBase.GetPropertyName<int>(() => PortaServidorRetaguarda)]
                + this[BindableBase.GetPropertyName<String>(() => InstanciaDataBaseNome)]
                + this[BindableBase.GetPropertyName<String>(() => InstanciaDataBaseNomeBancoDados)]
                + this[BindableBase.GetPropertyName<String>(() => InstanciaDataBaseUsuario)]
                + this[BindableBase.GetPropertyName<String>(() => InstanciaDatabaseSenha)]
                + this[BindableBase.GetPropertyName<String>(() => EnderecoOuIP)]
                + this[BindableBase.GetPropertyName<Boolean>(() => DetectarIPAutomaticamente)])))
                {
                    return ("Favor Verificar dados Digitados.");
                }

                return null;
            }
        }

        /// <summary>
        /// Per-field validation for IDataErrorInfo. The names are taken from the properties
        /// themselves so they match the binding paths, and any other column name,
        /// DetectarIPAutomaticamente included, gets null.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                String _portaServidorRetaguarda = BindableBase.GetPropertyName<int>(() => PortaServidorRetaguarda);
                String _instanciaDataBaseNome = BindableBase.GetPropertyName<String>(() => InstanciaDataBaseNome);
                String _instanciaDataBaseNomeBancoDados = BindableBase.GetPropertyName<String>(() => InstanciaDataBaseNomeBancoDados);
                String _instanciaDataBaseUsuario = BindableBase.GetPropertyName<String>(() => InstanciaDataBaseUsuario);
                String _instanciaDatabaseSenha = BindableBase.GetPropertyName<String>(() => InstanciaDatabaseSenha);
                String _enderecoOuIP = BindableBase.GetPropertyName<String>(() => EnderecoOuIP);


                if (columnName == _portaServidorRetaguarda)
                {
                    Uri _uri;
                    // The port is checked by building a URI with it: 8080 passes, while 70000 or
                    // -1 does not form a valid URI and is rejected.
                    if (!Uri.TryCreate("http://localhost:" + PortaServidorRetaguarda.ToString(), UriKind.Absolute, out _uri))
                        return ("Porta Inválida.");
                }


                // Instance rules: the name is required. A name with no backslash is accepted as
                // is. With exactly one backslash, it may not be the first or last character and
                // the text after it may not contain spaces. Two or more backslashes are rejected.
                // So "SRV\SQLEXPRESS" passes, while "SRV\SQL EXPRESS", "\SQLEXPRESS" and "A\B\C"
                // fail.
                if (columnName == _instanciaDataBaseNome)
                {
                    String _separadorInstancia = "\\";
                    if (String.IsNullOrEmpty(InstanciaDataBaseNome))
                    {
                        return ("Nome da Instância é Obrigatório.");
                    }
                    else
                    {
                        // Counts the characters equal to the single-backslash separator.
                        Int32 NumeroRepeticoesBarra = InstanciaDataBaseNome.Count(t => t.ToString() == _separadorInstancia);
                        if (NumeroRepeticoesBarra > 0)
                        {
                            if (NumeroRepeticoesBarra == 1)
                            {
                                if (InstanciaDataBaseNome.StartsWith(_separadorInstancia) || InstanciaDataBaseNome.EndsWith(_separadorInstancia))
                                    return ("Nome da Instância Inválido(não pode começar e/ou terminar com o carácter " + _separadorInstancia + ".");

                                var posicaoSeparador = InstanciaDataBaseNome.IndexOf(_separadorInstancia);
                                var nomeServidor = InstanciaDataBaseNome.Substring(0, posicaoSeparador);
                                // Takes everything after the separator, i.e. from posicaoSeparador
                                // + 1 to the end, and rejects it if it contains a space.
                                if (InstanciaDataBaseNome.Substring(posicaoSeparador + 1, (InstanciaDataBaseNome.Length - (posicaoSeparador + 1))).Count(t => t.ToString() == " ") > 0)
                                {
                                    return ("Nome da Instância Inválido, não pode haver carácter do tipo espaço no texto contido após o carácter '\\'");
                                }
                            }
                            else
                                return ("Nome da Instância é Inválido(Somente uma \\ é permitida).");
                        }
                    }
                }

                if (columnName == _instanciaDataBaseNomeBancoDados)
                {
                    if (String.IsNullOrEmpty(InstanciaDataBaseNomeBancoDados))
                    {
                        return ("Campo 'Banco de Dados' é Obrigatório.");
                    }
                }

                // User and password are required only when Windows authentication is off.
                if (columnName == _instanciaDataBaseUsuario)
                {
                    if (String.IsNullOrEmpty(InstanciaDataBaseUsuario) && !InstanciaDataBaseAutenticacaoWindows)
                    {
                        return ("Campo 'Usuário' é Obrigatório.");
                    }
                }

                if (columnName == _instanciaDatabaseSenha)
                {
                    if (String.IsNullOrEmpty(InstanciaDatabaseSenha) && !InstanciaDataBaseAutenticacaoWindows)
                    {
                        return ("Campo 'Senha' é Obrigatório.");
                    }
                }


                // An address is required only when automatic IP detection is off.
                if(columnName == _enderecoOuIP)
                {
                    if (!DetectarIPAutomaticamente && String.IsNullOrEmpty(EnderecoOuIP))
                    {
                        return ("Endereço ou IP inválido.");
                    }
                }

                return null;
            }
        }



        /// <summary>
        /// Starts the load without waiting for it, so the view is not held up while the file is
        /// read.
        /// </summary>
        public void OnLoaded()
        {
            LoadData();
        }

        public Task LoadData()
        {
            // LoadDataCore runs on a pool thread, which is why its failure dialog goes through
            // DispatcherService.
            return Task.Factory.StartNew(LoadDataCore);
        }
        private void LoadDataCore()
        {
            if (ViewModelBase.IsInDesignMode)
                return;

            this.SetIsBusy(true, "Lendo Configurações...");

            try
            {
                // Both copies are read from the same file, so ConfigChanged is false right after a
                // successful load.
                this.OnLoadServiceXmlConfig.Load(this.PathArquivoServiceConfig);
                this.EditableServiceXmlConfig.Load(this.PathArquivoServiceConfig);
            }
            catch (Exception ex)
            {
                // On a read error the message and the window close are queued to the UI thread.
                // The return inside the lambda leaves only the lambda, so this method still goes
                // on to refresh the properties and clear the busy state.
                this.DispatcherService.BeginInvoke(new Action(() =>
                {
                    MessageBoxService.ShowMessage("Não foi possível Ler dados de Configuração." + Environment.NewLine + ex.Message, "Falha", MessageButton.OK, MessageIcon.Error);
                    CurrentWindowService.Close();
                    return;
                }));
            }

            // Announces every property, so all bindings pick up the values just loaded.
            this.RaisePropertiesChanged();

            this.SetIsBusy(false);
        }

        public Task TestePorta()
        {
            return Task.Factory.StartNew(TestePortaCore);
        }
        /// <summary>
        /// Decision table: a free port reports success. If the port is in use and the IPC link is
        /// disconnected or connecting, an error is shown. If the link is connected, the service is
        /// asked for its own port: a match gives a warning, because the service itself holds it,
        /// and a different port gives an error. Any other link state gives an error saying the
        /// owner cannot be confirmed. For example, with the service listening on 8080 and
        /// connected, testing 8080 shows "Atenção".
        /// </summary>
        private async void TestePortaCore()
        {
            String _msg = "";
            String _titulo = "";
            MessageIcon _icone = MessageIcon.Error;

            if (WindowsUI_WindowsService_SharedServer.Utilitarios.PortInUse(PortaServidorRetaguarda))
            {
                if (WindowsUIServerRetaguardaClientIPC.Instance.WindowsServiceIPCConnection_CurrentState == WCF_IPC_Library.IPCClientConnectionState.Desconectado
                    || WindowsUIServerRetaguardaClientIPC.Instance.WindowsServiceIPCConnection_CurrentState == WCF_IPC_Library.IPCClientConnectionState.Conectando)
                {
                    _msg = "Porta TCP já em uso.";
                    _titulo = "Erro";
                    _icone = MessageIcon.Error;
                }
                else if (WindowsUIServerRetaguardaClientIPC.Instance.WindowsServiceIPCConnection_CurrentState == WCF_IPC_Library.IPCClientConnectionState.Conectado)
                {
                    try
                    {
                        var currentPortInUse = await WindowsUIServerRetaguardaClientIPC.Instance.GetCurrentPortTCPAsync();

                        if (PortaServidorRetaguarda == currentPortInUse)
                        {
                            _msg = "Porta TCP que já esta em uso atualmente pelo Serviço.";
                            _titulo = "Atenção";
                            _icone = MessageIcon.Warning;
                        }
                        else
                        {
                            _msg = "Porta TCP já em uso por outro aplicativo";
                            _titulo = "Erro";
                            _icone = MessageIcon.Error;
                        }
                    }
                    catch (Exception)
                    {
                        // The IPC call failed (e.g. the link dropped), so the port's owner stays
                        // unconfirmed.
                        _msg = "Porta TCP já em uso, porem não é possível confirmar qual aplicativo que esta utilizando a mesma.";
                        _titulo = "Erro";
                        _icone = MessageIcon.Error;
                    }
                }
                else
                {
                    _msg = "Porta TCP já em uso, porem não é possível confirmar qual aplicativo que esta utilizando a mesma.";
                    _titulo = "Erro";
                    _icone = MessageIcon.Error;
                }
            }
            else
            {
                _msg = "Porta TCP livre para uso.";
                _titulo = "Sucesso";
                _icone = MessageIcon.Information;
            }

            // The result is shown on the UI thread because this core runs on a pool thread.
            this.DispatcherService.BeginInvoke(new Action(() =>
            {
                MessageBoxService.ShowMessage(_msg, _titulo, MessageButton.OK, _icone);
                return;
            }));
        }
        /// <summary>
        /// The port test is offered only while the port field has no validation message.
        /// </summary>
        public Boolean CanTestePorta()
        {
            if (ViewModelBase.IsInDesignMode)
                return true;

            return String.IsNullOrEmpty(this[BindableBase.GetPropertyName(() => PortaServidorRetaguarda)]);
        }

        /// <summary>
        /// Save is enabled only when no field has an error and at least one tracked key differs
        /// from the loaded file; in design mode it is always enabled.
        /// </summary>
        public Boolean CanSave()
        {
            Boolean _returno = true;
            if (!ViewModelBase.IsInDesignMode)
            {
                if (!String.IsNullOrEmpty(Error))
                {
                    _returno = false;
                }
                else if (ConfigChanged)
                {
                    _returno = true;
                }
                else
                {
                    _returno = false;
                }
            }

            return _returno;
        }
        /// <summary>
        /// Runs SaveCore on the caller's thread, so unlike the Task-based actions it shows message
        /// boxes directly, without DispatcherService.
        /// </summary>
        public void Save()
        {
            this.SaveCore();
        }

        private async void SaveCore()
        {
            if (ViewModelBase.IsInDesignMode)
                return;

            Boolean _updateConfig = false;
            String _retornoServico = "";

            // The user confirms before anything is written; Cancel leaves both the file and the
            // service as they are.
            var _result = MessageBoxService.ShowMessage("Deseja confirmar as Alterações ? (Caso o serviço esta em execução, o mesmo será reiniciado).", "Confirma as Alterações ?", MessageButton.OKCancel, MessageIcon.Warning, MessageResult.OK);
            if (_result == MessageResult.Cancel)
                return;

            SetIsBusy(true, "Salvando Configurações...");
            try
            {
                this.EditableServiceXmlConfig.Save();
                _updateConfig = true;
            }
            catch (Exception ex)
            {
                _updateConfig = false;
                _retornoServico = ex.Message;
            }

            // Busy is cleared before the restart; ReiniciaWindowsService sets it again for each
            // step, and both branches below clear it afterwards.
            SetIsBusy(false);

            if (!_updateConfig)
            {
                MessageBoxService.ShowMessage(_retornoServico, "As Configurações não foram Salvas, Segue retorno do Serviço.", MessageButton.OK, MessageIcon.Error);
            }
            else
            {
                // Restart comes after the file is written so the service starts with the new
                // settings. A failed stop or start is reported; the file stays saved.
                try
                {
                    await ReiniciaWindowsService();

                    SetIsBusy(false);
                    MessageBoxService.ShowMessage("Configurações Salvas com Sucesso!", "Salvando Configurações", MessageButton.OK, MessageIcon.Information);
                }
                catch (Exception ex)
                {
                    SetIsBusy(false);
                    MessageBoxService.ShowMessage("Configurações Salvas, porém não foi possível reiniciar o Serviço:" + Environment.NewLine + ex.Message, "Falha", MessageButton.OK, MessageIcon.Error);
                }

                // The reload runs whether the restart worked or not. It makes the baseline equal
                // to the saved file, so ConfigChanged goes back to false.
                await this.LoadData();
            }
        }




        public Boolean CanTestarConexaoInstanciaDataBase()
        {
            if (ViewModelBase.IsInDesignMode)
                return true;

            // The connection test is offered only when the four database fields have no validation
            // message and the IPC link is connected, because the service performs the test.
            return String.IsNullOrEmpty((this[BindableBase.GetPropertyName<string>(() => InstanciaDataBaseNome)]
                + this[BindableBase.GetPropertyName<string>(() => InstanciaDataBaseNomeBancoDados)]
                + this[BindableBase.GetPropertyName<string>(() => InstanciaDataBaseUsuario)]
                + this[BindableBase.GetPropertyName<string>(() => InstanciaDatabaseSenha)]))
                && WindowsUIServerRetaguardaClientIPC.Instance.WindowsServiceIPCConnection_CurrentState == WCF_IPC_Library.IPCClientConnectionState.Conectado;
        }
        public Task TestarConexaoInstanciaDataBase()
        {
            return Task.Factory.StartNew(TestarConexaoInstanciaDataBaseCore);
        }
        private async void TestarConexaoInstanciaDataBaseCore()
        {
            string _message;
            string _caption;
            MessageIcon _iconeMessageBox;

            this.SetIsBusy(true, "Testando Conexão...");

            // Credentials are passed to the service, which performs the connection; Item1 is
            // success and Item2 the failure text. A failed IPC call is reported as a failed test.
            Tuple<bool, string> RetornoMetodoTestaConexao;
            try
            {
                RetornoMetodoTestaConexao = await WindowsUIServerRetaguardaClientIPC.Instance.TestDataBaseConnectionAsync(InstanciaDataBaseNome, InstanciaDataBaseAutenticacaoWindows, InstanciaDataBaseUsuario, InstanciaDatabaseSenha, InstanciaDataBaseNomeBancoDados);
            }
            catch (Exception ex)
            {
                RetornoMetodoTestaConexao = new Tuple<bool, string>(false, ex.Message);
            }

            this.SetIsBusy(false);
            if (RetornoMetodoTestaConexao.Item1)
            {
                _iconeMessageBox = MessageIcon.Information;
                _caption = "Sucesso";
                _message = "Teste de Conexão efetuado com Sucesso!";
            }
            else
            {
                _iconeMessageBox = MessageIcon.Error;
                _caption = "Falha.";
                _message = "Teste de Conexão resultou em falha:" + Environment.NewLine + RetornoMetodoTestaConexao.Item2;
            }

            DispatcherService.BeginInvoke(new Action(() =>
            {
                MessageBoxService.ShowMessage(_message, _caption, MessageButton.OK, _iconeMessageBox);
                return;
            }));
        }

        /// <summary>
        /// The wait message is set only when turning busy on; turning busy off leaves the last
        /// message in place. Both notifications are raised here, because the property setters do
        /// not raise them.
        /// </summary>
        private void SetIsBusy(Boolean IsBusy, string WaitMessage = "")
        {
            if (IsBusy)
            {
                this.WaitMessage = WaitMessage;
                this.RaisePropertyChanged(vm => vm.WaitMessage);
            }

            this.IsBusy = IsBusy;
            this.RaisePropertyChanged(vm => vm.IsBusy);
        }



        /// <summary>
        /// Retorna se o valor entre as duas configurações é diferente
        /// </summary>
        private Boolean IsConfigChanged(String SectionName, String ConfigName)
        {
            // A source or section missing from either copy counts as no change, so keys in a
            // section absent from the file never enable Save.
            if (this.OnLoadServiceXmlConfig == null || this.EditableServiceXmlConfig == null)
                return false;

            if (this.OnLoadServiceXmlConfig.Configs[SectionName] == null || this.EditableServiceXmlConfig.Configs[SectionName] == null)
                return false;

            // Compares the text of one key in both copies; a key absent from both gives null on
            // each side, which counts as equal.
            return this.OnLoadServiceXmlConfig.Configs[SectionName].Get(ConfigName) != this.EditableServiceXmlConfig.Configs[SectionName].Get(ConfigName);
        }

        /// <summary>
        /// Installed and running: the service is stopped, then started. Stopped and disabled: a
        /// warning only. Stopped otherwise: the user is asked, and on Yes the service is started.
        /// Any other status, such as a pending state, does nothing. Not installed: an error
        /// message. A failure while stopping or starting is not caught here and reaches SaveCore's
        /// handler.
        /// </summary>
        private async Task ReiniciaWindowsService()
        {
            if (_windowsService.Instalado(ConstantesIPC.NomeWindowsService))
            {
                // The status is refreshed before each check, so the second comparison reads the
                // current state again instead of a cached one.
                if (_windowsService.RefreshedStatus() == ServiceControllerStatus.Running)
                {
                    SetIsBusy(true, "Parando o Serviço...");
                    await _windowsService.PararAsync();

                    SetIsBusy(true, "Iniciando o Serviço...");
                    await _windowsService.IniciarAsync();
                }
                else if (_windowsService.RefreshedStatus() == ServiceControllerStatus.Stopped)
                {
                    if (_windowsService.StartMode() == ServiceStartMode.Disabled)
                    {
                        MessageBoxService.ShowMessage("Serviço de Sincronização Desabilitado", "Atenção", MessageButton.OK, MessageIcon.Warning);
                    }
                    else
                    {
                        var messageResult = MessageBoxService.ShowMessage("Serviço de Sincronização esta instalado nesse computador, porém não esta em execução, Deseja tentar inicia-lo ?", "Atenção", MessageButton.YesNo, MessageIcon.Warning);
                        if (messageResult == MessageResult.Yes)
                        {
                            SetIsBusy(true, "Iniciando Serviço...");
                            await _windowsService.IniciarAsync();
                        }
                    }
                }
            }
            else
            {
                MessageBoxService.ShowMessage("Serviço de Sincronização não esta instalado nesse computador, contate o Administrador", "Atenção", MessageButton.OK, MessageIcon.Error);
            }
        }
    }
}
