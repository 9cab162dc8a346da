using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using FlexTime.Client;
using Microsoft.Win32;
using System.Windows.Forms;

namespace FlexTime
{
    /// <summary>
    /// Representation av COM-kontrollen. Hanterar interaktionen med skapade delegater (objekt)
    /// och vidarebefordrar aktuellt anrop till 'Action' i användargränssnittet.
    /// </summary>
    [ProgId("FlexTime.FlexTimeAx"), Guid("29FD4FCD-50E9-4c19-998E-990DCF83611E"), ClassInterface(ClassInterfaceType.AutoDual), ComSourceInterfaces(typeof(IFlexTimeAx))]
    public partial class FlexTimeAx : UserControl
    {
        private ParameterTypes parameterType;
        private RequestTypes requestType;
        private ErrorTypes errorType;
        private ActionTypes actionType;        
        private FlexTimeUI flexTimeUI1;

        private string requestData = "";
        private string errorData = "";

        #region Инициализация
        /// <summary>
        /// Представляет делегат события.
        /// </summary>
        public event FlexTimeEventHandler Request;

        /// <summary>
        /// Представляет делегат события.
        /// </summary>
        public event FlexTimeEventHandler Error;

        public FlexTimeAx()
        {
            InitializeComponent();
        }
        #endregion 

        #region Доступ
        /// <summary>
        /// Тип параметра.
        /// </summary>
        public string ParameterType
        {
            get
            {
                return ClientParameters.ParameterTypeToString(parameterType);
            }
            set
            {
                parameterType = ClientParameters.GetParameterType(value);
                if (parameterType == ParameterTypes.DDCdriver)
                {
                    ClientParameters.Parameters.DDCdrivers.Clear();
                }
            }
        }

        /// <summary>
        /// Параметры.
        /// </summary>
        public string ParameterData
        {
            get
            {
                return ClientParameters.Parameters.GetParameterDataAsString(parameterType);
            }
            set
            {
                ClientParameters.Parameters.SetParameter(parameterType, value);
            }
        }

        /// <summary>
        /// Тип запроса.
        /// </summary>
        public string RequestType
        {
            get
            {
                return ClientRequest.RequestTypeToString(requestType);
            }
        }

        /// <summary>
        /// Данные запроса.
        /// </summary>
        public string RequestData
        {
            get
            {
                return requestData;
            }
        }

        /// <summary>
        /// Тип ошибки.
        /// </summary>
        public string ErrorType
        {
            get
            {
                return ClientError.ErrorTypeToString(errorType);
            }
        }

        /// <summary>
        /// Данные ошибки.
        /// </summary>
        public string ErrorData
        {
            get
            {
                return errorData;
            }
        }

        /// <summary>
        /// Тип действия.
        /// </summary>
        public string ActionType
        {
            get
            {
                return ClientAction.ActionTypeToString(actionType);
            }
            set
            {
                actionType = ClientAction.GetActionType(value);
            }
        }
        #endregion

        #region Функции
        /// <summary>
        /// Подготовиться к выполнению действия.
        /// </summary>
        public void Action()
        {
            if (actionType == ActionTypes.RESET)
            {
                RefreshActiveX();
                return;
            }
            if (flexTimeUI1 == null || flexTimeUI1.IsDisposed)
            {
                RefreshActiveX();
            }
            flexTimeUI1.Action(actionType);
        }

        /// <summary>
        /// Производит регистрацию сборки текущего <see cref="T:System.Reflection.Assembly" /> в реестре 
        /// для действий COM-вызовов.
        /// </summary>
        /// <param name="key">Раздел <see cref="T:Microsoft.Win32.RegistryHive" />, в котором регистрируется сборка.</param>
        [ComRegisterFunction]
        public static void RegisterClass(string key)
        {
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");
            RegistryKey rk = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            rk.CreateSubKey("Control").Close();
            RegistryKey ctrl = rk.OpenSubKey("InprocServer32", true);
            ctrl.SetValue("CodeBase", Assembly.GetExecutingAssembly().CodeBase);
            ctrl.Close();
            rk.Close();
        }

        /// <summary>
        /// Производит удаление регистрации сборки текущего <see cref="T:System.Reflection.Assembly" /> из реестра 
        /// для действий COM-вызовов.
        /// </summary>
        /// <param name="key">Раздел <see cref="T:Microsoft.Win32.RegistryHive" />, из которого удаляется регистрация сборки.</param>
        [ComUnregisterFunction]
        public static void UnregisterClass(string key)
        {
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");
            RegistryKey rk = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            rk.DeleteSubKey("Control", false);
            RegistryKey ctrl = rk.OpenSubKey("InprocServer32", true);
            ctrl.DeleteValue("CodeBase", false);
            ctrl.Close();
            rk.Close();
        }
        #endregion

        #region Действия на события контрола 
        /// <summary>
        /// Провоцирует событие Request. Данный метод можно вызывать повторно, что гарантирует, что
        /// соответствующие делегаты будут ссылаться на обновленную информацию.
        /// </summary>
        public void OnRequest()
        {
            if(Request != null)
            {
                Request();
            }
        }

        /// <summary>
        /// Провоцирует событие Error. Данный метод можно вызывать повторно, что гарантирует, что
        /// соответствующие делегаты будут ссылаться на обновленную информацию.
        /// </summary>
        public void OnError()
        {
            if (Error != null)
            {
                Error();
            }
        }
        #endregion

        #region Вспомогательные методы
        /// <summary>
        /// Создание делегата к объекту и его отображение.
        /// </summary>
        private void RefreshActiveX()
        {
            try
            {
                // Создает новый объект и отображает его
                flexTimeUI1 = FlexTimeUI.FtUI;

                this.SuspendLayout();
                this.Controls.Add(flexTimeUI1);
                flexTimeUI1.Location = new System.Drawing.Point(0, 0);
                flexTimeUI1.Width = this.Width;
                flexTimeUI1.Height = this.Height;
                flexTimeUI1.Dock = DockStyle.Fill;
                flexTimeUI1.Name = "flexTimeUI1";
                flexTimeUI1.TabIndex = 0;

                flexTimeUI1.Error += new ErrorEventHandler(flexTimeUI1_Error);
                flexTimeUI1.Request += new RequestEventHandler(flexTimeUI1_Request);
                this.ResumeLayout(false);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Обработчики событий
        private void flexTimeUI1_Error(ClientError error)
        {
            errorType = error.ErrorType;
            errorData = error.ErrorData;
            OnError();
        }

        private void flexTimeUI1_Request(ClientRequest request)
        {
            if (request.RequestType == RequestTypes.Close)           
            {
                try
                {
                    flexTimeUI1.Error -= this.flexTimeUI1_Error;
                    flexTimeUI1.Request -= this.flexTimeUI1_Request;                
                    
                    // Закрываем Flextime в объекте
                    flexTimeUI1.Disconnect();

                    // Завершение работы объекта

                    Process proc = System.Diagnostics.Process.GetCurrentProcess();
                    foreach (ProcessThread thread in proc.Threads)
                    {
                        // Mono lists the threads it cannot describe as null.
                        if (thread != null && thread.Id != System.Threading.Thread.CurrentThread.ManagedThreadId)
                        {
                            thread.Dispose();
                        }
                    }
                    this.Controls.Remove(flexTimeUI1);
                    flexTimeUI1.Dispose();

                    // Сборка мусора
                    GC.Collect();                       
                }
                catch (Exception)
                {
                }
                flexTimeUI1 = null; 
            }

            requestType = request.RequestType;
            requestData = request.RequestData;
            OnRequest();
        } 
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch { }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.flexTimeUI1 = FlexTimeUI.FtUI;

            this.SuspendLayout();
            // 
            // flexTimeUI1
            // 
            this.flexTimeUI1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flexTimeUI1.Location = new System.Drawing.Point(0, 0);
            this.flexTimeUI1.Name = "flexTimeUI1";
            this.flexTimeUI1.Size = new System.Drawing.Size(850, 509);
            this.flexTimeUI1.TabIndex = 0;
            this.flexTimeUI1.Error += new ErrorEventHandler(this.flexTimeUI1_Error);
            this.flexTimeUI1.Request += new RequestEventHandler(this.flexTimeUI1_Request);
            // 
            // FlexTimeAx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flexTimeUI1);
            this.Name = "FlexTimeAx";
            this.Size = new System.Drawing.Size(850, 509);            
            this.ResumeLayout(false);
        }

        #endregion

        private IContainer components;
    }
}
