using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace PictureBox_Rectangle_mouse
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public struct comlex                            //Структура комплексного числа
        {
            public double R, I;
            public comlex(double r, double i)
            {
                R = r; I = i;
            }
            public static comlex operator +(comlex a, comlex b)
            {
                return new comlex(a.R + b.R, a.I + b.I);
            }
            /// <summary>
            /// Returns R² + I², the squared modulus, with no square root; for 1 + 1i it gives 2.
            /// </summary>
            public double SqrAbs()
            {
                return (I * I + R * R) ;
            }
            /// <summary>
            /// Squares the number: (R + Ii)² = R² - I² + 2RIi.
            /// </summary>
            public comlex sqr()
            {
                return new comlex(R * R - I * I, 2 * R * I);
            }
        }
        /// <summary>
        /// Maps a pixel position to a point on the plane: with width 1000 and x1..x2 = -2..2, each
        /// pixel step is 0.004, so x = 500 gives R = 0. The imaginary part is negated, so pixel row
        /// 0 with y1 = -2 gives I = +2 and the top of the image is the positive imaginary side.
        /// </summary>
        public comlex convert(double x, double y) //Перешет между системами координат PictureBox'a и комплексной плоскости
        {
            double a = ((x2 - x1) * 1.0 / width),
                   b = ((y2 - y1) * 1.0 / height);
            return  new comlex(x1 + a * x, -(y1 + b * y));
        }

        const int iter = 1255;                          //Кол-во итераций
        System.Windows.Point firstClick = new System.Windows.Point();
        System.Windows.Shapes.Rectangle myRect = new System.Windows.Shapes.Rectangle();
        byte[] pixelData = null;
        double dpi = 96;
        int width = 1000, height = 1000;                //ширина и высота холста
        double x1 = -2.0, y1 = -2.0, x2 = 2.0, y2 = 2.0;    //Координаты левой верхней и правой нижней точек холста соответственно
        double c_r = -0.533, c_i = 0.6;                 //Начальные R и I для координаты с
        public MainWindow()
        {
            InitializeComponent();
            // Setting the slider values here comes before the first redraw, so the labels and
            // sliders match c_r and c_i from the start.
            slid_R.Value = c_r; slid_I.Value = c_i; //Установка начальных значений для слайдеров по R и I соответственно
            Lab_R.Content = c_r.ToString(); Lab_I.Content = c_i.ToString(); //Отображение текущего значения слайдеров на форме
            myRect.Stroke = System.Windows.Media.Brushes.Black;     //Инциализация прямоугольника
            myRect.Width = 100;
            myRect.Height = 100;
            myRect.HorizontalAlignment = HorizontalAlignment.Left;
            myRect.VerticalAlignment = VerticalAlignment.Top;
            myRect.Margin = new Thickness(10, 10, 0, 0);
            myRect.Visibility = System.Windows.Visibility.Hidden;
            myGrid.Children.Add(myRect);                            //Добавления прямоугольника в грид
            redraw();                                       //Перерисовка фрактала
        }

        /// <summary>
        /// The click point is taken relative to myGrid, the same space the rectangle's Margin uses.
        /// </summary>
        private void Picturebox_MouseDown(object sender, MouseButtonEventArgs e) //Получение координаты первого клика
        {
            this.firstClick = System.Windows.Input.Mouse.GetPosition(this.myGrid);
            myRect.Visibility = System.Windows.Visibility.Visible;
            // The rectangle starts at 1×1 at the click point. MouseMove then grows it only while
            // it is Visible.
            myRect.Margin = new Thickness(firstClick.X, firstClick.Y, 0, 0);
            myRect.Width = 1; myRect.Height = 1;
        }
        private void Picturebox_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {////Изменение размеров прямоугольника при перемещении мыши
            if (System.Windows.Visibility.Visible.Equals((myRect.Visibility)))
            {
                double currX=Mouse.GetPosition(myGrid).X,   //Захват координат мыши
                        currY = Mouse.GetPosition(myGrid).Y;
                // The top-left corner is the smaller of the click point and the current point, so
                // dragging left or up still gives a non-negative width and height.
                this.myRect.Margin = new System.Windows.Thickness(Math.Min(firstClick.X, currX), Math.Min(firstClick.Y,currY), 0, 0);
                //Как объяснить смещение прямоугольника, при изменении размеров - непонятно. Но как бы костыль такой вот сделали.
                this.myRect.Width = Math.Abs(System.Windows.Input.Mouse.GetPosition(myGrid).X - firstClick.X);
                this.myRect.Height = Math.Abs(System.Windows.Input.Mouse.GetPosition(myGrid).Y - firstClick.Y);
            }
        }
        private void Picturebox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Hiding the rectangle first stops the MouseMove handlers from resizing it after the
            // button is released.
            myRect.Visibility = Visibility.Hidden;              //Сделать прямоугольник не видимым
            e.Handled = true;                                   //Не передавать отпускание в myGrid_MouseUp, иначе масштаб применится дважды
            //Координаты левой верхней ХОЛСТА. Получить разницу координат границ прямоугольника и холста
            double  delX = Math.Abs(Picturebox.PointFromScreen(new Point(0, 0)).X - myRect.PointFromScreen(new Point(0, 0)).X),
                    delY = Math.Abs(Picturebox.PointFromScreen(new Point(0, 0)).Y - myRect.PointFromScreen(new Point(0, 0)).Y);
            //Координаты правой нижней ХОЛСТА.////Сложить координаты левой верхней и размеры
            double   newX=delX+myRect.Width,             
                     newY=delY+myRect.Height;
            //Корректировка координат граней холста
            double x2len = (x2 - x1) * 1.0 / this.Picturebox.ActualWidth,
                    y2len = (y2 - y1) * 1.0 / this.Picturebox.ActualHeight;
            // x2 and y2 must be computed before x1 and y1 change, because both use the old x1 and
            // y1. With x1 = -2, a step of 0.004, delX = 250 and width 250, this gives x2 = -2 +
            // 0.004 * 500 = 0 and then x1 = -1.
            x2 = x1 + x2len * newX;
            y2 = y1 + y2len * newY;
            x1 +=x2len * delX;
            y1 +=y2len * delY;
            redraw();                                       //Перерисовка фрактала
        }
        /// <summary>
        /// This repeats the Picturebox_MouseUp zoom for a release over the grid, outside the image.
        /// </summary>
        private void myGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            myRect.Visibility = Visibility.Hidden;              //Сделать прямоугольник не видимым
            //Координаты левой верхней ХОЛСТА. Получить разницу координат границ прямоугольника и холста
            double delX = Math.Abs(Picturebox.PointFromScreen(new Point(0, 0)).X - myRect.PointFromScreen(new Point(0, 0)).X),
                   delY = Math.Abs(Picturebox.PointFromScreen(new Point(0, 0)).Y - myRect.PointFromScreen(new Point(0, 0)).Y);
            //Координаты правой нижней ХОЛСТА.////Сложить координаты левой верхней и размеры
            double newX = delX + myRect.Width,
                     newY = delY + myRect.Height;
            //Корректировка координат граней холста
            double x2len = (x2 - x1) * 1.0 / this.Picturebox.ActualWidth,
                    y2len = (y2 - y1) * 1.0 / this.Picturebox.ActualHeight;
            // Same order as in Picturebox_MouseUp: compute x2 and y2 from the old x1 and y1 before
            // shifting them.
            x2 = x1 + x2len * newX;
            y2 = y1 + y2len * newY;
            x1 += x2len * delX;
            y1 += y2len * delY;
            redraw();                                       //Перерисовка фрактала
        }

        private void myGrid_MouseMove(object sender, MouseEventArgs e)
        {//Изменение размеров прямоугольника при перемещении мыши
            if (System.Windows.Visibility.Visible.Equals((myRect.Visibility)))
            {
                double currX = Mouse.GetPosition(myGrid).X,   //Захват координат мыши
                        currY = Mouse.GetPosition(myGrid).Y;
                this.myRect.Margin = new System.Windows.Thickness(Math.Min(firstClick.X, currX), Math.Min(firstClick.Y, currY), 0, 0);
                //Как объяснить смещение прямоугольника, при изменении размеров - непонятно. Но как бы костыль такой вот сделали.
                this.myRect.Width = Math.Abs(System.Windows.Input.Mouse.GetPosition(myGrid).X - firstClick.X);
                this.myRect.Height = Math.Abs(System.Windows.Input.Mouse.GetPosition(myGrid).Y - firstClick.Y);
            }
            test__.Content = e.GetPosition(myGrid).ToString();
            }
        public void redraw()
        {

            // A new buffer is allocated on every redraw, sized 3 bytes per pixel.
            pixelData = new byte[width * height*3];               //Инициализация массива размера w *h
            
            // Each y owns only its row slice, from y*width*3 up to y*width*3 + width*3, so
            // parallel rows never write the same bytes and need no locking.
            Parallel.For(0, height, (int y) => //Параллельное заполнение массива
            {                                                     //y - строка массива. Нужно для более наглядного вычисления индекса элемента
                int k = y * width * 3;                              //k - смещение относительно начала. Определяет, какую тройку пикселей заполняем в данный момент (rgb, 3 байта => *3)

                for (int j = 0; j < width * 3; j += 3)              //Последовательное заполнение тройки пикселей
                {
                    comlex z = convert(j / 3, y);                       //Начальное z - точка пикселя
                    for (int n = 0; n < iter && z.SqrAbs() < 4; n++)    //Итерации z = z^2 + c, пока |z| < 2
                        z = z.sqr() + new comlex(c_r, c_i);
                    // SqrAbs is never negative, so val is always in 0..255. A final z of 1 + 1i gives
                    // 2 * 100 = 200.
                    int val = Convert.ToInt32(z.SqrAbs()*100) % 256;                       //Вычисление цвета для времменной величины чтоб нормально разукрасить пиксель
                    // |100·sin| is at most 100, so the cast to Byte cannot wrap. G is val/2 (at
                    // most 127) and B is val itself.
                    pixelData[k + j] = (Byte)(Math.Abs((100 * Math.Sin(val / 30.0)))); //R
                    pixelData[k + j + 1] = (Byte)((val / 2.0));                        //G
                    pixelData[k + j + 2] = (Byte)((val));                              //B
                }
            }
          );
            // The stride width*3 matches Rgb24 with no row padding. That layout is the one the row
            // offset k assumes.
            BitmapSource image = BitmapSource.Create(width, height, dpi, dpi, 
                System.Windows.Media.PixelFormats.Rgb24, null, pixelData, width * 3); //Создание фрактала
            Picturebox.Source = image; //Установка фрактала в Picturebox
        }

        /// <summary>
        /// Only the plane bounds are reset. The slider values, c_r and c_i keep their current
        /// values.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)//Установка начальных значений граней и перезаливка поля
        {
           x1 = -2.0; 
            y1 = -2.0;                   //Координаты левой верхней и правой нижней точек холста соответственно
            x2 = 2.0;
            y2 = 2.0;
            redraw();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void TextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }

        private void tb_i_TouchEnter(object sender, TouchEventArgs e)
        {

        }

        private void tb_i_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }

        private void slid_R_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.Lab_R.Content = this.slid_R.Value.ToString();
            // The value is read when the mouse is released, so dragging the slider causes one
            // redraw, not one for every move.
            c_r = this.slid_R.Value;
            redraw();
        }

        private void Slider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Lab_I.Content = this.slid_I.Value.ToString();
            c_i = this.slid_I.Value;
            redraw();
        }

        private void slid_R_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only the Up and Down keys trigger a redraw. Other keys can move the slider without
            // updating the label or c_r.
            if(e.Key.Equals(System.Windows.Input.Key.Up) || e.Key.Equals(System.Windows.Input.Key.Down))
            {
                this.Lab_R.Content = this.slid_R.Value.ToString();
                c_r = this.slid_R.Value;
                redraw();
            }
        }

        private void slid_I_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only the Up and Down keys trigger a redraw. Other keys can move the slider without
            // updating the label or c_i.
            if (e.Key.Equals(System.Windows.Input.Key.Up) || e.Key.Equals(System.Windows.Input.Key.Down))
            {
                this.Lab_I.Content = this.slid_I.Value.ToString();
                c_i = this.slid_I.Value;
                redraw();
            }
        }
    }
}
