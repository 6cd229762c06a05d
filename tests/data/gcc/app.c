/* Source of app.txt:
   arm-none-eabi-gcc -g -O0 -nostdlib -e main -fdebug-prefix-map=$PWD=. app.c -o app.elf
   arm-none-eabi-readelf --debug-dump=info app.elf > app.txt */
typedef unsigned char u8;
enum mode { MODE_OFF, MODE_ON };
struct inner { u8 flag; short level; };
struct outer { int id; struct inner in; const int limit; };
extern int counter;
int table[3][4];
struct inner pairs[2];
volatile u8 status;
struct outer config;
char *name;
enum mode current;
long long big;
const int version = 3;
_Complex double z;
int counter = 5;
int main(void) { return counter + status; }
