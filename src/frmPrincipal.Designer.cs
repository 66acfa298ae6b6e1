namespace Despacho
{
    partial class frmPrincipal
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPrincipal));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.desToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.despacharToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.despacharDesconectadoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.despacharVencidoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.citacionesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.horariosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.horariosToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.parametrosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.minutosDespachoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testDeVelocidadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.acercaDeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.acercaDeToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.salirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.despacharToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.citacionesToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.desToolStripMenuItem,
            this.citacionesToolStripMenuItem,
            this.horariosToolStripMenuItem,
            this.parametrosToolStripMenuItem,
            this.testDeVelocidadToolStripMenuItem,
            this.acercaDeToolStripMenuItem,
            this.salirToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuStrip1_ItemClicked);
            // 
            // desToolStripMenuItem
            // 
            this.desToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.despacharToolStripMenuItem1,
            this.despacharDesconectadoToolStripMenuItem,
            this.despacharVencidoToolStripMenuItem});
            this.desToolStripMenuItem.Name = "desToolStripMenuItem";
            resources.ApplyResources(this.desToolStripMenuItem, "desToolStripMenuItem");
            // 
            // despacharToolStripMenuItem1
            // 
            this.despacharToolStripMenuItem1.Name = "despacharToolStripMenuItem1";
            resources.ApplyResources(this.despacharToolStripMenuItem1, "despacharToolStripMenuItem1");
            this.despacharToolStripMenuItem1.Click += new System.EventHandler(this.despacharToolStripMenuItem1_Click);
            // 
            // despacharDesconectadoToolStripMenuItem
            // 
            this.despacharDesconectadoToolStripMenuItem.Name = "despacharDesconectadoToolStripMenuItem";
            resources.ApplyResources(this.despacharDesconectadoToolStripMenuItem, "despacharDesconectadoToolStripMenuItem");
            this.despacharDesconectadoToolStripMenuItem.Click += new System.EventHandler(this.despacharDesconectadoToolStripMenuItem_Click);
            // 
            // despacharVencidoToolStripMenuItem
            // 
            this.despacharVencidoToolStripMenuItem.Name = "despacharVencidoToolStripMenuItem";
            resources.ApplyResources(this.despacharVencidoToolStripMenuItem, "despacharVencidoToolStripMenuItem");
            this.despacharVencidoToolStripMenuItem.Click += new System.EventHandler(this.despacharVencidoToolStripMenuItem_Click);
            // 
            // citacionesToolStripMenuItem
            // 
            this.citacionesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.citacionesToolStripMenuItem1});
            this.citacionesToolStripMenuItem.Name = "citacionesToolStripMenuItem";
            resources.ApplyResources(this.citacionesToolStripMenuItem, "citacionesToolStripMenuItem");
            // 
            // horariosToolStripMenuItem
            // 
            this.horariosToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.horariosToolStripMenuItem1});
            this.horariosToolStripMenuItem.Name = "horariosToolStripMenuItem";
            resources.ApplyResources(this.horariosToolStripMenuItem, "horariosToolStripMenuItem");
            // 
            // horariosToolStripMenuItem1
            // 
            this.horariosToolStripMenuItem1.Name = "horariosToolStripMenuItem1";
            resources.ApplyResources(this.horariosToolStripMenuItem1, "horariosToolStripMenuItem1");
            this.horariosToolStripMenuItem1.Click += new System.EventHandler(this.horariosToolStripMenuItem1_Click);
            // 
            // parametrosToolStripMenuItem
            // 
            this.parametrosToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.minutosDespachoToolStripMenuItem});
            this.parametrosToolStripMenuItem.Name = "parametrosToolStripMenuItem";
            resources.ApplyResources(this.parametrosToolStripMenuItem, "parametrosToolStripMenuItem");
            // 
            // minutosDespachoToolStripMenuItem
            // 
            this.minutosDespachoToolStripMenuItem.Name = "minutosDespachoToolStripMenuItem";
            resources.ApplyResources(this.minutosDespachoToolStripMenuItem, "minutosDespachoToolStripMenuItem");
            this.minutosDespachoToolStripMenuItem.Click += new System.EventHandler(this.minutosDespachoToolStripMenuItem_Click);
            // 
            // testDeVelocidadToolStripMenuItem
            // 
            this.testDeVelocidadToolStripMenuItem.Name = "testDeVelocidadToolStripMenuItem";
            resources.ApplyResources(this.testDeVelocidadToolStripMenuItem, "testDeVelocidadToolStripMenuItem");
            this.testDeVelocidadToolStripMenuItem.Click += new System.EventHandler(this.testDeVelocidadToolStripMenuItem_Click);
            // 
            // acercaDeToolStripMenuItem
            // 
            this.acercaDeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.acercaDeToolStripMenuItem1});
            this.acercaDeToolStripMenuItem.Name = "acercaDeToolStripMenuItem";
            resources.ApplyResources(this.acercaDeToolStripMenuItem, "acercaDeToolStripMenuItem");
            // 
            // acercaDeToolStripMenuItem1
            // 
            this.acercaDeToolStripMenuItem1.Name = "acercaDeToolStripMenuItem1";
            resources.ApplyResources(this.acercaDeToolStripMenuItem1, "acercaDeToolStripMenuItem1");
            this.acercaDeToolStripMenuItem1.Click += new System.EventHandler(this.acercaDeToolStripMenuItem1_Click);
            // 
            // salirToolStripMenuItem
            // 
            this.salirToolStripMenuItem.Name = "salirToolStripMenuItem";
            resources.ApplyResources(this.salirToolStripMenuItem, "salirToolStripMenuItem");
            this.salirToolStripMenuItem.Click += new System.EventHandler(this.salirToolStripMenuItem_Click);
            // 
            // despacharToolStripMenuItem
            // 
            this.despacharToolStripMenuItem.Name = "despacharToolStripMenuItem";
            resources.ApplyResources(this.despacharToolStripMenuItem, "despacharToolStripMenuItem");
            // 
            // citacionesToolStripMenuItem1
            // 
            this.citacionesToolStripMenuItem1.Name = "citacionesToolStripMenuItem1";
            resources.ApplyResources(this.citacionesToolStripMenuItem1, "citacionesToolStripMenuItem1");
            this.citacionesToolStripMenuItem1.Click += new System.EventHandler(this.citacionesToolStripMenuItem1_Click);
            // 
            // frmPrincipal
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.Controls.Add(this.menuStrip1);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmPrincipal";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frmPrincipal_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem desToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem despacharToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem despacharToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem salirToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem horariosToolStripMenuItem1;
        public System.Windows.Forms.ToolStripMenuItem horariosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem acercaDeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem acercaDeToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem despacharDesconectadoToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem parametrosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem minutosDespachoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testDeVelocidadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem despacharVencidoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem citacionesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem citacionesToolStripMenuItem1;
    }
}
