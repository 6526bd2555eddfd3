/*
 * Confirmation page shown after a booking: it can replace its title with Message, and its button
 * raises SuccessEvent for the page that opened it before calling App.Me.SelectMyLorromex.
 */
using System;
using System.Web;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace pelrotro.Views.Write;

public partial class WriteCommitPage : ContentPage
{
    public delegate void SuccessEventHandler(object sender, EventArgs e);
    public event SuccessEventHandler SuccessEvent;

    public WriteCommitPage()
	{
		InitializeComponent();
		this.Disappearing += WriteCommitPage_Disappearing;
		this.Appearing += WriteCommitPage_Appearing;
	}

    //Заголовок
    public string Message { get; set; }

    private void WriteCommitPage_Appearing(object sender, EventArgs e)
    {
        // A null or empty Message keeps the label's existing title.
        if (!string.IsNullOrEmpty(Message)) lblTitle.Text = Message;
    }

    private void WriteCommitPage_Disappearing(object sender, EventArgs e)
    {
		
    }

    //след успешная запись
    private void btnMyLorromex_Clicked(object sender, EventArgs e)
    {
        if (SuccessEvent is not null)
            SuccessEvent(this, new EventArgs());

        App.Me.SelectMyLorromex();
    }
}
