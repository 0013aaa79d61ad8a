/*
 * Lists six fixed assistants, each a title plus a role prompt, and hands the clicked one to the
 * main window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using talbeno.Models;

namespace talbeno.Views
{
    /// <summary>
    /// Assistant.xaml 的交互逻辑
    /// </summary>
    public partial class Assistant : Page
    {
        public Assistant()
        {
            InitializeComponent();
            assistantList.ItemsSource = new[]
            {
                new AssistantModel() { title = "英语老师", prompt = "你是一名英语老师，帮助用户学习英语、纠正语法" },
                new AssistantModel() { title = "面试官", prompt = "你是一名面试官，根据用户的岗位进行模拟面试" },
                new AssistantModel() { title = "旅行规划师", prompt = "你是一名旅行规划师，为用户制定旅行路线" },
                new AssistantModel() { title = "心理咨询师", prompt = "你是一名心理咨询师，耐心倾听并给出建议" },
                new AssistantModel() { title = "健身教练", prompt = "你是一名健身教练，为用户制定训练与饮食计划" },
                new AssistantModel() { title = "法律顾问", prompt = "你是一名法律顾问，解答用户的法律问题" }
            };
        }

        private void ClickAssistant(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the AssistantModel it displays; AiQuizCon, when
            // built with that model, sends its prompt with every question.
            MainWindow.Instance.GoCreationPage((sender as FrameworkElement).DataContext as AssistantModel);
        }
    }
}
